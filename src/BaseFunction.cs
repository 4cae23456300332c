using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;

namespace WPFExcelReport
{
    /// <summary>
    /// What the report's data classes share: the connection, the report service, the Excel agent
    /// and the helpers that handle the service's DataSets.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public OracleCommand orlReadCommand;
        public DataSet dsResult;
        public string ABPOS = "";
        public ExcelX.ExcelLib.ExcelAgent exAgent;

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelX.ExcelLib.ExcelAgent();
        }

        /// <summary>
        /// Runs the command's SQL with its parameters through the report service.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand command)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            foreach (OracleParameter parameter in command.Parameters)
            {
                parameters[parameter.ParameterName] = parameter.Value;
            }
            return proxy.Query(command.CommandText, parameters);
        }

        /// <summary>
        /// Adds a copy of the table to the set, or only its rows where the set has a table of
        /// that name.
        /// </summary>
        public DataSet ImportDataTable(DataSet dsTarget, DataTable table)
        {
            if (dsTarget.Tables.Contains(table.TableName))
            {
                foreach (DataRow row in table.Rows)
                {
                    dsTarget.Tables[table.TableName].ImportRow(row);
                }
            }
            else
            {
                dsTarget.Tables.Add(table.Copy());
            }
            return dsTarget;
        }

        /// <summary>
        /// Fills each empty field with "" for text and 0 for numbers.
        /// </summary>
        public void SetDefault(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (row[column] != DBNull.Value)
                    {
                        continue;
                    }
                    if (column.DataType == typeof(string))
                    {
                        row[column] = "";
                    }
                    else if (column.DataType.IsPrimitive || column.DataType == typeof(decimal))
                    {
                        row[column] = Convert.ChangeType(0, column.DataType);
                    }
                }
            }
        }

        /// <summary>
        /// The last length characters of value.
        /// </summary>
        public string Right(string value, int length)
        {
            return value.Length <= length ? value : value.Substring(value.Length - length);
        }
    }
}
