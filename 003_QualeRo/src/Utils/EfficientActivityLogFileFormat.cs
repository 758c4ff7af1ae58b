/*
 * Serialises activity records into an append-only binary format and reads them back. Each record
 * is framed by "<<" and ">>" strings and holds four strings, a count, a DateTime as a ToBinary
 * Int64, and a parameter dictionary. Every string is an Int32 byte length followed by UTF-16LE
 * bytes. ActivityLogger appends through AddALMToFile, and the uploader reads through
 * ReadALMsFromFile, which stops at the first damaged record and returns what it parsed before
 * that.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;



using QualeRo.Services;
using QualeRo.Settings;
using System.Windows.Threading;

using Ixritra.Id.Client.API;

namespace QualeRo.Utils
{
    static class EfficientActivityLogFileFormat
    {
        const string HEADER = "<<";
        const string FOOTER = ">>";

        /// <summary>
        /// The record is built completely in memory and only then copied to the end of the file, so
        /// an exception while building writes nothing. The seek keeps appending independent of the
        /// caller's position.
        /// </summary>
        public static void AddALMToFile(FileStream logfile, string eventClass, string type, string name, string location, int count, DateTime timestamp, Dictionary<string, string> parameters)
        {
            var inmem = PrepareALMForWrite(eventClass, type, name, location, count, timestamp, parameters);
            logfile.Seek(0, SeekOrigin.End);
            inmem.CopyTo(logfile);
        }

        /// <summary>
        /// A null string field throws ArgumentNullException and a null dictionary fails on Count,
        /// both before any byte reaches the file.
        /// </summary>
        private static MemoryStream PrepareALMForWrite(string eventClass, string type, string name, string location, int count, DateTime timestamp, Dictionary<string, string> parameters)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);

            WriteString(writer, HEADER);
            WriteString(writer, eventClass);
            WriteString(writer, type);
            WriteString(writer, name);
            WriteString(writer, location);
            WriteInt32(writer, count);
            // ToBinary keeps the DateTimeKind, so UTC stamps read back through FromBinary as UTC.
            writer.Write(timestamp.ToBinary());
            WriteDictionary(writer, parameters);
            WriteString(writer, FOOTER);

            // Rewinds so that CopyTo copies from the first byte.
            ms.Seek(0, SeekOrigin.Begin);

            return ms;
        }

        public static List<ActivityLogMessage> ReadALMsFromFile(string logFilename)
        {
            var retval = new List<ActivityLogMessage>();

            using (var fs = File.OpenRead(logFilename))
            {
                var reader = new BinaryReader(fs);
                // A null record (bad frame) or an exception (truncated data) ends the loop.
                // Records after the damage are skipped, and they are gone once a successful upload
                // deletes the file.
                while (fs.Position < fs.Length)
                {
                    try
                    {
                        var nextRecord = ReadNextALM(reader);
                        if (nextRecord == null)
                        {
                            break;
                        }

                        retval.Add(nextRecord);
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns null when either frame marker is wrong. All fields are consumed before the
        /// footer is checked.
        /// </summary>
        private static ActivityLogMessage ReadNextALM(BinaryReader reader)
        {
            var header = ReadString(reader);
            if (HEADER != header)
            {
                return null;
            }

            var eventClass = ReadString(reader);
            var type = ReadString(reader);
            var name = ReadString(reader);
            var location = ReadString(reader);
            var count = ReadInt32(reader);
            var timestamp = DateTime.FromBinary(reader.ReadInt64());
            var parameters = ReadDictionary(reader);
            var footer = ReadString(reader);
            if (FOOTER != footer)
            {
                return null;
            }


            return new ActivityLogMessage(eventClass,
                                          type,
                                          name,
                                          location,
                                          count,
                                          timestamp,
                                          parameters);         
        }

        private static void WriteDictionary(BinaryWriter writer, Dictionary<string, string> parameters)
        {
            // Writes an Int32 entry count, then key and value strings in the dictionary's
            // enumeration order.
            writer.Write(parameters.Count);
            foreach (var item in parameters)
            {
                WriteString(writer, item.Key);
                WriteString(writer, item.Value);
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            // Encoding.Unicode uses two bytes per UTF-16 code unit, so "abc" is written as length
            // 6 followed by 6 bytes. An empty string writes length 0 and no bytes.
            writer.Write(Encoding.Unicode.GetByteCount(value));
            writer.Write(Encoding.Unicode.GetBytes(value));
        }

        private static void WriteInt32(BinaryWriter writer, int value)
        {
            writer.Write(value);
        }

        private static Dictionary<string, string> ReadDictionary(BinaryReader reader)
        {
            var retval = new Dictionary<string,string>();
            var total = reader.ReadInt32();
            for (int i = 0; i < total; i++)
            {
                var key   = ReadString(reader);
                var value = ReadString(reader);
                // A repeated key in the file throws here, and ReadALMsFromFile treats that as the
                // end of the data.
                retval.Add(key, value);
            }

            return retval;
        }

        private static string ReadString(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            // At end of stream ReadBytes returns fewer bytes instead of throwing, so a cut-off
            // string decodes short; the frame check or the next ReadInt32 then ends the read. A
            // negative length throws.
            var raw    = reader.ReadBytes(length);
            var text   = Encoding.Unicode.GetString(raw);

            return text;
        }

        private static int ReadInt32(BinaryReader reader)
        {
            return reader.ReadInt32();
        }
    }
}
