// Replacement for the Debenu Quick PDF library and its PDFLibrary wrapper, written for this project from
// its callers (load a PDF from a file or bytes, encrypt it with an open and an owner password and a
// permission set, save it to a file or bytes), doing the work through iTextSharp.LGPLv2.Core.
// Int results: 1 = done, 0 = failed (LastErrorCode then tells why: 1 = could not read, 2 = could not write).
using System;
using System.IO;
using System.Text;
using iTextSharp.text.pdf;

namespace DebenuPDFLibraryDLL0911
{
    public class PDFLibrary
    {
        private byte[] _document;
        private byte[] _openPassword;
        private byte[] _ownerPassword;
        private byte[] _openPasswordForSave;
        private int _permissions;
        private int _encryptionType = -1;
        private int _lastError;

        /// <summary>
        /// libraryPath names the library file the caller found in the bin folder; this replacement
        /// is that file, so there is nothing more to load.
        /// </summary>
        public PDFLibrary(string libraryPath)
        {
        }

        /// <summary>
        /// The replacement has no lock of its own to open: it takes no key as valid (0) and works the same.
        /// </summary>
        public int UnlockKey(string licenseKey)
        {
            return 0;
        }

        public int LastErrorCode()
        {
            return _lastError;
        }

        public int LoadFromFile(string fileName, string password)
        {
            try
            {
                return LoadFromString(File.ReadAllBytes(fileName), password);
            }
            catch (IOException)
            {
                return Fail(1);
            }
            catch (UnauthorizedAccessException)
            {
                return Fail(1);
            }
        }

        public int LoadFromString(byte[] source, string password)
        {
            try
            {
                // Reading it once checks that the bytes are a PDF the password opens.
                new PdfReader(source, Password(password)).Close();
            }
            catch (Exception)
            {
                _document = null;
                return Fail(1);
            }
            _document = source;
            _openPassword = Password(password);
            _encryptionType = -1;
            _lastError = 0;
            return 1;
        }

        /// <summary>
        /// Packs the eight yes/no flags (print, copy, change, add notes, fill fields, copy for
        /// accessibility, assemble, print at full quality) into the PDF permission bits.
        /// </summary>
        public int EncodePermissions(int canPrint, int canCopy, int canChange, int canAddNotes, int canFillFields,
                                     int canCopyAccess, int canAssemble, int canPrintFull)
        {
            int permissions = 0;
            if (canPrint != 0) permissions |= 1 << 2;
            if (canChange != 0) permissions |= 1 << 3;
            if (canCopy != 0) permissions |= 1 << 4;
            if (canAddNotes != 0) permissions |= 1 << 5;
            if (canFillFields != 0) permissions |= 1 << 8;
            if (canCopyAccess != 0) permissions |= 1 << 9;
            if (canAssemble != 0) permissions |= 1 << 10;
            if (canPrintFull != 0) permissions |= 1 << 11;
            return permissions;
        }

        /// <summary>
        /// Encrypts the loaded document when it is saved: userPassword opens it, ownerPassword lifts the
        /// permissions. strength 0 = 40-bit RC4, 1 = 128-bit RC4, 2 and above = 128-bit AES.
        /// </summary>
        public int Encrypt(string ownerPassword, string userPassword, int strength, int permissions)
        {
            if (_document == null) return Fail(1);
            _ownerPassword = Encoding.Default.GetBytes(ownerPassword ?? string.Empty);
            _openPasswordForSave = Encoding.Default.GetBytes(userPassword ?? string.Empty);
            _permissions = permissions;
            _encryptionType = strength == 0 ? PdfWriter.STANDARD_ENCRYPTION_40
                            : strength == 1 ? PdfWriter.STANDARD_ENCRYPTION_128
                            : PdfWriter.ENCRYPTION_AES_128;
            return 1;
        }

        public byte[] SaveToString()
        {
            if (_document == null)
            {
                Fail(2);
                return new byte[0];
            }
            try
            {
                using (MemoryStream output = new MemoryStream())
                {
                    PdfReader reader = new PdfReader(_document, _openPassword);
                    PdfStamper stamper = new PdfStamper(reader, output);
                    if (_encryptionType >= 0)
                        stamper.SetEncryption(_openPasswordForSave, _ownerPassword, _permissions, _encryptionType);
                    stamper.Close();
                    reader.Close();
                    _lastError = 0;
                    return output.ToArray();
                }
            }
            catch (Exception)
            {
                Fail(2);
                return new byte[0];
            }
        }

        public int SaveToFile(string fileName)
        {
            byte[] data = SaveToString();
            if (_lastError != 0) return 0;
            try
            {
                File.WriteAllBytes(fileName, data);
            }
            catch (IOException)
            {
                return Fail(2);
            }
            catch (UnauthorizedAccessException)
            {
                return Fail(2);
            }
            return 1;
        }

        private int Fail(int errorCode)
        {
            _lastError = errorCode;
            return 0;
        }

        private static byte[] Password(string password)
        {
            return string.IsNullOrEmpty(password) ? null : Encoding.Default.GetBytes(password);
        }
    }
}
