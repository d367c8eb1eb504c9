/*
 * Wraps a StreamWriter for text output, opened from a file name or taken over from an existing
 * StreamWriter or FileStream. Text and raw bytes can both be written to the same underlying
 * stream. Write, Flush and Close do nothing once the writer is gone, and Dispose closes the writer
 * and drops it. RenameCreate moves the current file to a new name and then reopens a writer under
 * the old name.
 */
using System;
using System.IO;

namespace JalreRio
{
    public class TextOutputStreamWriter : IDisposable
    {
        public string FileName { get; private set; }
        private StreamWriter m_FileStream = null;

        public TextOutputStreamWriter(string fileName, bool append)
        {
            FileName = fileName;
            try {
                FileName = fileName;
                if(append)
                        m_FileStream = File.AppendText(fileName);
                else    m_FileStream = File.CreateText(fileName);
            }
            catch  {
                throw;
            }
        }
        public bool IsInit()
        {
            return m_FileStream != null;
        }
        public TextOutputStreamWriter(string fileName)
        {
            FileName = fileName;
            try {
                FileName = fileName;
                m_FileStream = File.CreateText(fileName);
            }
            catch {
                throw;
            }
        }
        public TextOutputStreamWriter(StreamWriter FileStream)
        {
            FileName = CWKLNG.NOWKT("StreamWriter");
            try {
                 m_FileStream = FileStream;
            }
            catch {
                throw;
            }
        }
        public TextOutputStreamWriter(FileStream FileStream)
        {
            FileName = FileStream.Name;
            try {
                 m_FileStream = new StreamWriter(FileStream);
            }
            catch {
                throw;
            }
        }
        public void Write(MemoryStream m)
        {
            if(m_FileStream == null || m == null)
            	return;
            m_FileStream.Flush();
            // The writer is flushed first so that text written earlier reaches the base stream
            // before these raw bytes. Only Length bytes of the buffer are written, because
            // GetBuffer can return a larger array than the data it holds.
            m_FileStream.BaseStream.Write(m.GetBuffer(), 0, (int)m.Length);
        }
        public void Write(byte[] b)
        {
            if(m_FileStream == null || b == null)
            	return;
             m_FileStream.Flush();
             m_FileStream.BaseStream.Write(b, 0, b.Length);
        }

        public void Write(char c)
        {
            if(m_FileStream == null)
            	return;
            m_FileStream.Write(c);
        }

        /// <summary>
        /// This call resolves to the StreamWriter's int overload, so the value is written as
        /// decimal text: 65 gives the characters 6 and 5, not one raw byte as Write(byte[]) would.
        /// </summary>
        public void Write(byte c)
        {
            if(m_FileStream == null)
            	return;
            m_FileStream.Write(c);
        }

        public void Write(string s)
        {
            if(m_FileStream == null)
            	return;
            m_FileStream.Write(s);
        }

        public void Close()
        {
            if(m_FileStream == null)
            	return;
            try {
            	m_FileStream.Close();
            }
            catch {}
        }
        public void Flush()
        {
            if(m_FileStream == null)
            	return;
            try {
            	m_FileStream.Flush();
            }
            catch {}
        }
		public int RenameCreate(string newName)
		{
			return RenameCreate(newName, 0);
		}

		// Return: 0 if OK.
		public int RenameCreate(string newName, int delay)
		{
			int nRet = 0;
			
			if(newName == null) return -1;
			
			try   {  m_FileStream.Flush(); m_FileStream.Close();  } catch { nRet |= 0x8;  }
			m_FileStream = null;
			
			try   {  File.Delete(newName);   } catch { nRet |= 0x10;  }
			try   {
				if (!WkFileUtils.Move(FileName, newName)) nRet |= 0x20;
				WkUtil.Sleep(delay);
			} catch { nRet |= 0x20;  } 

			// If the move failed, the old file is still in place, so it is reopened for appending
			// instead of being truncated. After a successful move it is created empty. A second
			// attempt follows a 2000 ms pause.
			try   {  
				m_FileStream = (nRet & 0x20) != 0 ? File.AppendText(FileName) : File.CreateText(FileName);
				return nRet;
			} 
			catch {
				try   {  
					WkUtil.Sleep(2000);
					m_FileStream = (nRet & 0x20) != 0 ? File.AppendText(FileName) : File.CreateText(FileName);
					return nRet;
				} catch { return -2; }
			}
		}

		public void Dispose()
        {
            if(m_FileStream == null)
            	return;
            try {
            	m_FileStream.Close();
                m_FileStream.Dispose();
            }
            catch {}
            // Nulling the field turns later Write, Flush and Close calls into no-ops.
            m_FileStream = null;
        }
  }
}
