/*
 * Extends the partial PrabordDB class with a method that passes the log directory, a
 * Stammdaten_BC_*.txt pattern and an age limit to WkFileUtils.DeleteOldFiles.
 */
using WkBase;
using JalreRio;

namespace BusinessLogik
{
    public partial class PrabordDB
    {

        public void ExportDB()
        {
        }


        public void LoescheAlteStammDatenExportDateien()
        {
            string lDirectory = WkEnvironment.Instance.GetLogDir();
            // 24 * 60 * 60 = 86400 seconds, one day.
            int lAlterMaxInSeconds = 24 * 60 * 60;
            WkFileUtils.DeleteOldFiles(lDirectory, CWKLNG.NOWKT("Stammdaten_BC_*.txt"), lAlterMaxInSeconds);
        }


    }
}
