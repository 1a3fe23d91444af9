/*
 * Alarm collection manager whose CSV import takes a file, fills a by-ref error list, reports
 * through a callback, and uses comma separators by default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace FENRATRA.Talnedor
{
    public interface IAlarmManager : IBaseManagerCollection
    {
        List<IBaseObject> ImportCSV( string fileName, ref List<String> errorList, CSVImportCallback callBack, 
                                     bool includeExistingAlarmsNotInCSVFile, char splitter = ',', Dispatcher dispatcher = null );
    }
}
