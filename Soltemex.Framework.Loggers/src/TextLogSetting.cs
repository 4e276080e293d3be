/*
 * Holds the options a TextWriter is built with: a delegate that yields the current folder and file
 * prefix, plus a size limit and two further stored values. Defaults are set in the constructor,
 * and the setters can change them after construction.
 */
namespace Soltemex.Framework.Loggers
{

    /// <summary>
    /// TextWriter calls this each time it chooses a file, not only once. A delegate that returns
    /// values based on the current time therefore moves later files into the current folder and
    /// prefix.
    /// </summary>
    public delegate LogPathInfo GetFileNameHandle();

    
    public class TextLogSetting
    {
        int maxFileSize;
        int bufferDelay;
        readonly GetFileNameHandle getFileName;
        string fileName;

        public TextLogSetting(GetFileNameHandle getFileName)
        {
            this.getFileName = getFileName;
            fileName = "sys.log";
            // 4 * 1024 * 1024 = 4,194,304. TextWriter compares this limit with the stream length
            // plus the message length plus 33 before each entry.
            maxFileSize = 4 * 1024 * 1024;
            bufferDelay = 5000;
        }

        public GetFileNameHandle GetFileName
        {
            get
            {
                return getFileName;
            }
        }
        public int MaxFileSize
        {
            get
            {
                return maxFileSize;
            }
            set
            {
                maxFileSize = value;
            }
        }
        public int BufferDelay
        {
            get
            {
                return bufferDelay;
            }
            set
            {
                bufferDelay = value;
            }
        }
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }
    }
}
