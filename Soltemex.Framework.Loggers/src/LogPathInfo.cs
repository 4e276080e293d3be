/*
 * Holds the three parts TextWriter combines into a log file name. RootPath and SubDirectory are
 * joined as the folder. PrefixFileName is followed by a dash, a five-digit zero-padded number and
 * .log, for example prefix-00003.log.
 */
namespace Soltemex.Framework.Loggers
{
    public class LogPathInfo
    {
        string rootPath;
        string subDirectory;
        string prefixFileName;

        public string RootPath
        {
            get
            {
                return rootPath;
            }

            set
            {
                rootPath = value;
            }
        }
        public string SubDirectory
        {
            get
            {
                return subDirectory;
            }

            set
            {
                subDirectory = value;
            }
        }
        public string PrefixFileName
        {
            get
            {
                return prefixFileName;
            }

            set
            {
                prefixFileName = value;
            }
        }
    }
}
