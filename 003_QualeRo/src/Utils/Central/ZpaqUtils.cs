/*
 * Packs files and folders into a zpaq archive, or unpacks one, by running the zpaq executable that
 * sits beside this assembly. The static CompressFiles and DecompressArchive entry points each
 * create a new instance. That instance's Compress or Decompress method fills the mode flag and the
 * path fields, then calls RunZpaq. RunZpaq picks the add or extract argument builder from the
 * flag, starts a hidden process and blocks until it exits. A failure to start, or a non-zero exit
 * code from zpaq, is logged and thrown to the caller.
 */
namespace QualeRo.Utils.Central
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;

    internal class ZpaqUtils
    {
        /// <summary>
        /// Written to only by RunZpaq's catch block, with a label naming the operation that failed.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(ZpaqUtils));

        /// <summary>
        /// Set by Compress or Decompress before RunZpaq runs, and read by RunZpaq to choose between
        /// CreateCompressArguments and CreateDecompressArguments.
        /// </summary>
        private bool compress;
        /// <summary>
        /// Holds the archive path when compressing and the destination folder when extracting.
        /// </summary>
        private string output;
        /// <summary>
        /// Holds a pre-quoted, space-separated list of paths when compressing, but a bare archive
        /// path when extracting, which CreateDecompressArguments quotes itself.
        /// </summary>
        private string input;
        /// <summary>
        /// An empty value makes CreateCompressArguments omit the -to option entirely.
        /// </summary>
        private string outputAlias;

        private static string ZPAQ_EXE = "zpaq.exe";
        private static string ZPAQ_METHOD = "1";        // From testing various the compression/performance results 1 gives fastest time while still producing good results
        private static string ZPAQ_SUMMARY = "1";       // As a default we request a summarised output

        /// <summary>
        /// Compress Files/Folders using zpaq. Input folders/files will be stored in archive path/name as provided. An alias can be used to update
        /// the contents of the folders/files as they are written to the archive.
        /// E.G ZpaqUtils.CompressFiles(new string[] { "C\\Folder1", "C:\\Folder2", output);
        /// CompressFiles(new string[] { "C\\Folder1", "C:\\Folder2, output, "mysubfolder/");
        /// </summary>
        /// <param name="files">Files/Folders to be compressed</param>
        /// <param name="output">Path to output archive</param>
        /// <param name="outputAlias">Optional parameter that can be used to alias the location the inpting Files/Folders will be stored within the output archive</param>
        public void Compress(string[] files, string output, string outputAlias = "")
        {
            this.compress = true;
            // Quoting each path keeps paths with spaces as single arguments; for example {"C:\A",
            // "C:\B c"} becomes "C:\A" "C:\B c" with the outer quotes supplied here.
            this.input = "\"" + String.Join("\" \"", Array.ConvertAll(files, ZpaqUtils.EscapeTrailingBackslashes)) + "\"";
            this.output = output;
            this.outputAlias = outputAlias;
            this.RunZpaq();
        }

        /// <summary>
        /// Decompresses a zpaq archive to a given location. All contents within the archive will be extracted to the ourput folder given.
        /// E.G ZpaqUtils.DecompressArchive(archive, output);
        /// </summary>
        /// <param name="archive">Path to archive .zpaq being extracted</param>
        /// <param name="outputFolder">path to where the contents of the archive will be extracted</param>
        public void Decompress(string archive, string outputFolder)
        {
            this.compress = false;
            // Left unquoted here because CreateDecompressArguments wraps it in quotes.
            this.input = archive;
            this.output = outputFolder;
            this.RunZpaq();
        }

        /// <summary>
        /// Run zpaq process
        /// </summary>
        private void RunZpaq()
        {
            try
            {

                // The executable is resolved from the folder holding this assembly, so it does not
                // depend on the current directory.
                Assembly thisAssembly = Assembly.GetExecutingAssembly();
                // UseShellExecute must be false for CreateNoWindow to take effect; the temp folder
                // is the working directory, so relative paths given to zpaq resolve there.
                using (var zpaqProcess = new Process()
                {
                    StartInfo =
                    {
                        FileName = Path.Combine(Path.GetDirectoryName(thisAssembly.Location), ZpaqUtils.ZPAQ_EXE),
                        WorkingDirectory = Path.GetTempPath(),
                        CreateNoWindow = true,
                        ErrorDialog = false,
                        UseShellExecute = false,
                        WindowStyle = ProcessWindowStyle.Hidden
                    }
                })
                {
                    zpaqProcess.StartInfo.Arguments = this.compress
                        ? this.CreateCompressArguments()
                        : this.CreateDecompressArguments();

                    zpaqProcess.Start();
                    // Blocks the calling thread with no timeout until zpaq finishes, so any archive or
                    // extracted files are complete when Compress or Decompress returns.
                    zpaqProcess.WaitForExit();
                    if (zpaqProcess.ExitCode != 0)
                    {
                        throw new IOException("zpaq exited with code " + zpaqProcess.ExitCode);
                    }
                }
            }
            catch (Exception ex)
            {
                // The label tells the log which operation failed, since both paths share this
                // handler.
                var type = this.compress ? "Compress" : "Decompress";
                ZpaqUtils.log.Error("RunZpaq - " + type, ex);
                throw;
            }
        }

        /// <summary>
        /// Generates the commandline arguments require to compress files using Zpaq.
        /// </summary>
        /// <returns>Arguments to be passed to Zpaq to compress files</returns>
        private string CreateCompressArguments()
        {
            // With the alias "mysubfolder/", this yields -to "mysubfolder/", which makes zpaq
            // store the inputs under that name inside the archive.
            string outputAliasCommand = !string.IsNullOrEmpty(this.outputAlias) ? "-to \"" + this.outputAlias + "\"" : string.Empty;
            // Example: output C:\o.zpaq with inputs A and B and no alias gives: add "C:\o.zpaq"
            // "A" "B" -method 1 -summary 1, followed by a trailing space.
            return "add \"" + this.output + "\" " + this.input +
                   " -method " + ZpaqUtils.ZPAQ_METHOD +
                   " -summary " + ZpaqUtils.ZPAQ_SUMMARY + " " +
                   outputAliasCommand;
        }

        /// <summary>
        /// Generates the commandline arguments required to decompress a ZPAQ archive.
        /// </summary>
        /// <returns>Decompression arguements required to extract a ZPAQ archive.</returns>
        private string CreateDecompressArguments()
        {
            // Example: archive C:\in.zpaq and folder C:\dest give: extract "C:\in.zpaq" -to
            // "C:\dest" -method 1 -summary 1.
            return "extract \"" + this.input + "\" -to \"" + ZpaqUtils.EscapeTrailingBackslashes(this.output) + "\" -method " + ZpaqUtils.ZPAQ_METHOD + " -summary " + ZpaqUtils.ZPAQ_SUMMARY;
        }

        /// <summary>
        /// Doubles any trailing backslashes so a following closing quote is not escaped.
        /// </summary>
        private static string EscapeTrailingBackslashes(string path)
        {
            int count = path.Length - path.TrimEnd('\\').Length;
            return path + new string('\\', count);
        }


        /// <summary>
        /// Compress Files/Folders using zpaq. Input folders/files will be stored in archive path/name as provided. An alias can be used to update
        /// the output contents of the folders/files as they are written to the archive.
        /// E.G ZpaqUtils.CompressFiles(new string[] { "C\\Folder1", "C:\\Folder2", output);
        /// CompressFiles(new string[] { "C\\Folder1", "C:\\Folder2, output, "mysubfolder/");
        /// </summary>
        /// <param name="files">Files/Folders to be compressed</param>
        /// <param name="output">Path to output archive</param>
        /// <param name="outputAlas">Optional parameter that can be used to alias the location the inpting Files/Folders will be stored within the output archive</param>
        public static void CompressFiles(string[] files, string output, string outputAlas = "")
        {
            // A fresh instance per call keeps the mode and path fields from being shared between
            // concurrent callers.
            var zpaq = new ZpaqUtils();
            zpaq.Compress(files, output, outputAlas);
        }

        /// <summary>
        /// Decompresses a zpaq archive to a given location. All contents within the archive will be extracted to the ourput folder given.
        /// E.G ZpaqUtils.DecompressArchive(archive, output);
        /// </summary>
        /// <param name="archive">Path to archive .zpaq being extracted</param>
        /// <param name="outputFolder">path to where the contents of the decompressed archive will be extracted</param>
        public static void DecompressArchive(string archive, string outputFolder)
        {
            // Uses a separate instance, for the same reason as CompressFiles.
            var zpaq = new ZpaqUtils();
            zpaq.Decompress(archive, outputFolder);
        }
    }
}
