/*
 * Keeps a size-limited text log and a one-line session-token file under a fixed folder on drive C,
 * creating the folders as needed. Log entries are appended until the file passes 10 KB, after
 * which the log restarts with just the new entry. The token file is rewritten on every save and
 * read back as its first line. The stream, writer, reader and path are held in fields shared by
 * all methods.
 */
using System.IO;
namespace Selronix.SevenOffice
{
    class SO_ErrorHandler
    {

        FileStream fs;

        string dirpth;

        StreamWriter m_streamWriter;

        StreamReader sr;

        /// <summary>
        /// Appends msg as one line to the log. Once the file is over 10240 bytes it is emptied
        /// first. For example, a 10241-byte log becomes just this message, while a 10240-byte log
        /// is appended to.
        /// </summary>
        public void MakeEntry(string msg)
        {
            CreateDirectory();
            fs = new FileStream(@"c:\Selronix\Selronix SevenOffice Synchronization\Sync_SevenOffice.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite);
            
            if (fs.Length > 1024 * 10)
            {
                fs.SetLength(0);
                m_streamWriter = new StreamWriter(fs);
                // Seeking to the end turns the read-write stream into an append. Without it, an
                // existing log would be overwritten from its start.
                m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                m_streamWriter.WriteLine(msg);
                m_streamWriter.Flush();
                fs.Close();
                fs.Dispose();
            }
            else
            {
                m_streamWriter = new StreamWriter(fs);
                m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                m_streamWriter.WriteLine(msg);
                m_streamWriter.Flush();
                fs.Close();
                fs.Dispose();
            }

        }

        public void CreateDirectory()
        {

            dirpth = @"c:\Selronix\Selronix SevenOffice Synchronization";
            if (!Directory.Exists(dirpth))
            {
                Directory.CreateDirectory(dirpth);
            }


        }


        /// <summary>
        /// Saves msg as the only line of the token file. Both branches truncate first, so the 10 KB
        /// check does not change the result.
        /// </summary>
        public void MakeEntry_Session_Token(string msg)
        {
            dirpth = @"C:\Selronix\Selronix SevenOffice Synchronization";
            dirpth = dirpth + "\\Files";
            if (!Directory.Exists(dirpth))
            {
                Directory.CreateDirectory(dirpth);
            }

            // FileShare.None makes any other open of the token file fail while this write is in
            // progress.
            fs = new FileStream(dirpth + "//Session_Token.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

            if (fs.Length > 1024 * 10)
            {
                fs.SetLength(0);
                m_streamWriter = new StreamWriter(fs);
                m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                m_streamWriter.WriteLine(msg);
                m_streamWriter.Flush();
                fs.Close();
                fs.Dispose();
            }
            else
            {
                fs.SetLength(0);
                m_streamWriter = new StreamWriter(fs);
                m_streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                m_streamWriter.WriteLine(msg);
                m_streamWriter.Flush();
                fs.Close();
                fs.Dispose();
            }
        }

        string str;

        /// <summary>
        /// Returns the first line of the token file, or "" when the file is empty or missing.
        /// OpenOrCreate creates an empty file in the missing case, so ReadLine returns null, which
        /// becomes "".
        /// </summary>
        public string Get_Session_Token()
        {
            dirpth = @"C:\Selronix\Selronix SevenOffice Synchronization";
            dirpth = dirpth + "\\Files";
            if (!Directory.Exists(dirpth))
            {
                Directory.CreateDirectory(dirpth);
            }
            fs = new FileStream(dirpth + "//Session_Token.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite);
            sr = new StreamReader(fs);
            str = sr.ReadLine();
            sr.Close();
            sr.Dispose();
            fs.Close();
            fs.Dispose();
            if (str == null)
            {
                str = "";
            }
            return str;
        }
    }
}
