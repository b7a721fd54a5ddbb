using System.IO;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

namespace Lorrerex.eSolution.ePayroll
{
    /// <summary>
    /// OpenPGP encryption of the files the e-slip and GL interface pages hand to a recipient, with the
    /// recipient's public key file (BouncyCastle).
    /// </summary>
    public static class PGPEncryptDecrypt
    {
        /// <summary>
        /// Encrypts inputFile into outputFile for the first encryption key of the key ring in publicKeyFile;
        /// armor writes ASCII armour, withIntegrityCheck adds the modification detection packet.
        /// </summary>
        public static void EncryptFile(string inputFile, string outputFile, string publicKeyFile, bool armor, bool withIntegrityCheck)
        {
            PgpPublicKey key = null;
            using (Stream keyIn = PgpUtilities.GetDecoderStream(File.OpenRead(publicKeyFile)))
                foreach (PgpPublicKeyRing ring in new PgpPublicKeyRingBundle(keyIn).GetKeyRings())
                    foreach (PgpPublicKey candidate in ring.GetPublicKeys())
                        if (key == null && candidate.IsEncryptionKey) key = candidate;
            if (key == null)
                throw new PgpException("no encryption key in " + publicKeyFile);

            using (Stream fileOut = File.Create(outputFile))
            {
                Stream outStream = armor ? new ArmoredOutputStream(fileOut) : fileOut;
                PgpEncryptedDataGenerator generator = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Cast5, withIntegrityCheck, new SecureRandom());
                generator.AddMethod(key);
                using (Stream encrypted = generator.Open(outStream, new byte[1 << 16]))
                {
                    PgpCompressedDataGenerator compressor = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                    using (Stream compressed = compressor.Open(encrypted))
                        PgpUtilities.WriteFileToLiteralData(compressed, PgpLiteralData.Binary, new FileInfo(inputFile));
                    compressor.Close();
                }
                if (armor)
                    outStream.Dispose();
            }
        }

        /// <summary>
        /// The encryption of the STE e-slip archive; its caller asks nothing of it that EncryptFile does not do.
        /// </summary>
        public static void EncryptFile2(string inputFile, string outputFile, string publicKeyFile, bool armor, bool withIntegrityCheck)
        {
            EncryptFile(inputFile, outputFile, publicKeyFile, armor, withIntegrityCheck);
        }
    }
}
