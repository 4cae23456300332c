// Stand-in for the shell's framework (ReflectionStudio.Core), which can't be had here: the
// document base, the filtering grid, the data set, the tracer, the status events and LongOperation,
// with only the members that the report uses. Errors and status text are written to the console.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using ReflectionStudio.Core.Events;

namespace ReflectionStudio.Components.UserControls
{
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}

namespace Labs.Filtering
{
    public class FilteringDataGrid : DataGrid
    {
    }
}

namespace ReflectionStudio.Core.Database
{
    public class INTEXDataSet : DataSet
    {
        public INTEXDataSet()
        {
            Tables.Add("ABPOS");
        }

        public DataTable ABPOS { get { return Tables["ABPOS"]; } }
    }
}

namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType { ClearMessage, HideProgress }

    public static class Tracer
    {
        public static void Error(string message, Exception ex)
        {
            Console.Error.WriteLine(ex.Message + Environment.NewLine + message);
        }
    }

    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        public void RaiseStatus(string message, StatusEventType type)
        {
            Console.WriteLine(type + ": " + message);
        }
    }
}

namespace ReflectionStudio.Core.Helpers
{
    public class LongOperation : IDisposable
    {
        public LongOperation(FrameworkElement element, string message)
        {
            EventDispatcher.Instance.RaiseStatus(message, StatusEventType.ClearMessage);
        }

        public void Dispose()
        {
            EventDispatcher.Instance.RaiseStatus("", StatusEventType.HideProgress);
        }
    }
}
