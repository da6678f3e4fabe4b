// Stand-in for the game's servers: writes a master-data table (.bytes) from its plain JSON description in ServerResources.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // A table file <Name>.json becomes the zip entry <Name>.bytes. The JSON:
    //   "format":  "table" (default) - read by the game's FileDataInputStream:
    //                 i16 version, i32 offset of the element table, i32 count, the elements, count x i32 element offsets
    //              "keyed" - read by Avabel.DataAbstract (BinaryStreamReader):
    //                 3 bytes (skipped), u8 format version, u8 version / 100, u8 version % 100,
    //                 i32 (offset of the first element - 4), i32 count, (count - 1) x i16 element sizes, the elements
    //   "version": the version number in the header (some readers read more columns from higher versions)
    //   "columns": one "type name" per column; type: u8 i8 bool i16 u16 i32 i64 f32, str1 / str2 (UTF-8 with an
    //              u8 / u16 length); the name is only for the reader of the JSON
    //   "rows":    one array of values per element, in column order
    // Every number is written big-endian, as the game's streams read it.
    public static class DatTable
    {
        public static byte[] Write(string json)
        {
            JObject spec = JObject.Parse(json);
            string format = (string)spec["format"] ?? "table";
            int version = (int?)spec["version"] ?? 0;
            var columns = new List<string>();
            foreach (var column in (JArray)spec["columns"] ?? new JArray())
            {
                columns.Add(((string)column).Split(' ')[0]);
            }
            var elements = new List<byte[]>();
            foreach (JArray row in (JArray)spec["rows"] ?? new JArray())
            {
                if (row.Count != columns.Count)
                {
                    throw new FormatException("row " + elements.Count + " has " + row.Count + " values for " + columns.Count + " columns");
                }
                elements.Add(WriteElement(columns, row));
            }
            switch (format)
            {
                case "table": return WriteTable(version, elements);
                case "keyed": return WriteKeyed(version, (int?)spec["formatVersion"] ?? 1, elements);
                default: throw new FormatException("unknown format " + format);
            }
        }

        // the rows of a table, each as column name -> value (the game server reads the master data it acts on this way)
        public static List<Dictionary<string, JToken>> Rows(string json)
        {
            JObject spec = JObject.Parse(json);
            var names = new List<string>();
            foreach (var column in (JArray)spec["columns"] ?? new JArray())
            {
                names.Add(((string)column).Split(' ')[1]);
            }
            var rows = new List<Dictionary<string, JToken>>();
            foreach (JArray row in (JArray)spec["rows"] ?? new JArray())
            {
                var values = new Dictionary<string, JToken>();
                for (int i = 0; i < names.Count && i < row.Count; i++)
                {
                    values[names[i]] = row[i];
                }
                rows.Add(values);
            }
            return rows;
        }

        static byte[] WriteTable(int version, List<byte[]> elements)
        {
            var bytes = new ByteArrayOutputStream();
            var dos = new DataOutputStream(bytes);
            int position = 10;
            var offsets = new List<int>();
            foreach (var element in elements)
            {
                offsets.Add(position);
                position += element.Length;
            }
            dos.writeShort(version);
            dos.writeInt(position);
            dos.writeInt(elements.Count);
            foreach (var element in elements)
            {
                dos.write(element, 0, element.Length);
            }
            foreach (int offset in offsets)
            {
                dos.writeInt(offset);
            }
            return bytes.toByteArray();
        }

        static byte[] WriteKeyed(int version, int formatVersion, List<byte[]> elements)
        {
            var bytes = new ByteArrayOutputStream();
            var dos = new DataOutputStream(bytes);
            int first = 14 + 2 * Math.Max(0, elements.Count - 1);
            dos.write(new byte[3], 0, 3);
            dos.writeByte(formatVersion);
            dos.writeByte(version / 100);
            dos.writeByte(version % 100);
            dos.writeInt(first - 4);
            dos.writeInt(elements.Count);
            for (int i = 0; i + 1 < elements.Count; i++)
            {
                dos.writeShort(elements[i].Length);
            }
            foreach (var element in elements)
            {
                dos.write(element, 0, element.Length);
            }
            return bytes.toByteArray();
        }

        static byte[] WriteElement(List<string> columns, JArray row)
        {
            var bytes = new ByteArrayOutputStream();
            var dos = new DataOutputStream(bytes);
            for (int i = 0; i < columns.Count; i++)
            {
                JToken value = row[i];
                switch (columns[i])
                {
                    case "u8":
                    case "i8":
                        dos.writeByte((int)(long)value);
                        break;
                    case "bool":
                        dos.writeByte(value.Type == JTokenType.Boolean ? ((bool)value ? 1 : 0) : (int)(long)value);
                        break;
                    case "i16":
                    case "u16":
                        dos.writeShort((int)(long)value);
                        break;
                    case "i32":
                        dos.writeInt((int)(long)value);
                        break;
                    case "i64":
                        dos.writeLong((long)value);
                        break;
                    case "f32":
                        dos.writeInt(BitConverter.SingleToInt32Bits((float)(double)value));
                        break;
                    case "str1":
                    case "str2":
                        byte[] text = Encoding.UTF8.GetBytes((string)value ?? string.Empty);
                        if (columns[i] == "str1")
                        {
                            if (text.Length > 0xFF)
                            {
                                throw new FormatException("str1 longer than 255 bytes: " + (string)value);
                            }
                            dos.writeByte(text.Length);
                        }
                        else
                        {
                            dos.writeShort(text.Length);
                        }
                        dos.write(text, 0, text.Length);
                        break;
                    default:
                        throw new FormatException("unknown column type " + columns[i]);
                }
            }
            return bytes.toByteArray();
        }
    }
}
