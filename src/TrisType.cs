namespace WPFExcelReport
{
    /// <summary>
    /// A transaction type: its code, its sign ("+" or "-") and its name.
    /// </summary>
    public class TrisType
    {
        public string Code;
        public string Sign;
        public string Name;

        public TrisType(string code, string sign, string name)
        {
            Code = code;
            Sign = sign;
            Name = name;
        }
    }
}
