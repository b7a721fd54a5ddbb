// Stand-in for the Java class library's java.io output streams and java.util.zip (J#'s vjslib): the members
// the program calls, on System.IO and System.IO.Compression. Writes a real zip archive.
using System;
using System.IO;
using System.IO.Compression;

namespace java.io
{
    /// <summary>A byte stream written to; close() ends it.</summary>
    public abstract class OutputStream : IDisposable
    {
        public abstract void write(byte[] b, int off, int len);
        public virtual void flush() { }
        public virtual void close() { }
        public void Dispose() { close(); }
    }

    /// <summary>A file created (or emptied) at the given path.</summary>
    public class FileOutputStream : OutputStream
    {
        internal readonly Stream Stream;

        public FileOutputStream(string name)
        {
            Stream = new FileStream(name, FileMode.Create, FileAccess.ReadWrite);
        }

        public override void write(byte[] b, int off, int len) { Stream.Write(b, off, len); }
        public override void flush() { Stream.Flush(); }
        public override void close() { Stream.Dispose(); }
    }
}

namespace java.util.zip
{
    /// <summary>An entry of a zip archive, by its name.</summary>
    public class ZipEntry
    {
        private readonly string name;
        public ZipEntry(string name) { this.name = name; }
        public string getName() { return name; }
    }

    /// <summary>
    /// A zip archive written entry by entry onto an output stream: putNextEntry starts an entry, write adds to
    /// it, close ends the archive and the stream under it.
    /// </summary>
    public class ZipOutputStream : java.io.OutputStream
    {
        private readonly java.io.FileOutputStream output;
        private readonly ZipArchive archive;
        private Stream entry;
        private bool closed;

        public ZipOutputStream(java.io.OutputStream output)
        {
            this.output = output as java.io.FileOutputStream;
            if (this.output == null)
                throw new NotSupportedException("ZipOutputStream writes onto a FileOutputStream");
            archive = new ZipArchive(this.output.Stream, ZipArchiveMode.Create, true);
        }

        public void putNextEntry(ZipEntry e)
        {
            closeEntry();
            entry = archive.CreateEntry(e.getName()).Open();
        }

        public void closeEntry()
        {
            if (entry != null)
                entry.Dispose();
            entry = null;
        }

        public override void write(byte[] b, int off, int len)
        {
            if (entry == null)
                throw new InvalidOperationException("no current ZIP entry");
            entry.Write(b, off, len);
        }

        public override void close()
        {
            if (closed)
                return;
            closed = true;
            closeEntry();
            archive.Dispose();
            output.close();
        }
    }
}
