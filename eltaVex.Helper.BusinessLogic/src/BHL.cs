/*
 * Saves a byte array as a file named FileName in the BHLPath folder, creating the folder if it is
 * missing, and returns true only when a new file was written.
 */
using System;
using System.IO;
using System.Net;

namespace eltaVex.Helper.BusinessLogic
{
    public class BHL
    {
        public bool BHLdocumentRequest(byte[] pdf,string FileName,string BHLPath)
        {
            bool saved = false;
            try
            {

                if (!Directory.Exists(BHLPath ?? ""))            
                    Directory.CreateDirectory(BHLPath ?? "");
                 

                // The path is joined with a backslash, and an existing file is never overwritten,
                // so in that case the method returns false.
                if (!File.Exists(BHLPath+"\\"+FileName))                
                    using (var fs = new FileStream(BHLPath + "\\" + FileName, FileMode.Create))
                        {
                            fs.Write(pdf, 0, pdf.Length);
                            fs.Close();
                            fs.Dispose();
                             saved = true;
                        }
                        
            }
            catch(WebException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return saved;
        }
    }
}
