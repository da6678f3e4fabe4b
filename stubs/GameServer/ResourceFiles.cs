// Stand-in for the game's servers: the resource server (CDN) - files of ServerResources, zips and their MD5 made on request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace GameServer
{
    // A URL path names the file at the longest tail of the path that exists under the resource folder, so the same
    // file answers the client's resource URL (<resource dir>/<file>) and the fixed hosts' URLs (/game_resourses_pub/<file>).
    //   <x>           the file <x>
    //   <x>.zip       a zip of the folder <x>: each <t>.json table as <t>.bytes (see DatTable), any other file as it is
    //   <x>.zip.md5   the MD5 (hex) of that zip
    //   XlsDatRevisionInfo.txt   first line: the MD5 of dat.zip beside it (changes when the tables change)
    // Zip entries carry a fixed date, so a zip and its MD5 stay the same until its files change.
    public class ResourceFiles
    {
        static readonly DateTime EntryDate = new DateTime(2000, 1, 1);

        readonly string m_Root;

        public ResourceFiles(string root)
        {
            m_Root = root;
        }

        // the answer for a URL path, or null when no file fits
        public HttpResponseData Get(string urlPath)
        {
            if (m_Root == null || !Directory.Exists(m_Root))
            {
                return null;
            }
            var segments = new List<string>();
            foreach (string segment in urlPath.Split('/'))
            {
                string name = WebUtility.UrlDecode(segment);
                if (name.Length == 0 || name == ".")
                {
                    continue;
                }
                if (name == ".." || name.IndexOf('\\') >= 0)
                {
                    return null;
                }
                segments.Add(name);
            }
            for (int i = 0; i < segments.Count; i++)
            {
                string rel = string.Join("/", segments.GetRange(i, segments.Count - i));
                byte[] data = Find(rel);
                if (data != null)
                {
                    return new HttpResponseData { ContentType = ContentType(rel), Body = data };
                }
            }
            return null;
        }

        byte[] Find(string rel)
        {
            string path = Path.Combine(m_Root, rel);
            if (File.Exists(path))
            {
                return File.ReadAllBytes(path);
            }
            if (rel.EndsWith(".zip.md5", StringComparison.Ordinal))
            {
                string dir = Path.Combine(m_Root, rel.Substring(0, rel.Length - ".zip.md5".Length));
                return Directory.Exists(dir) ? Encoding.ASCII.GetBytes(Md5(Zip(dir))) : null;
            }
            if (rel.EndsWith(".zip", StringComparison.Ordinal))
            {
                string dir = Path.Combine(m_Root, rel.Substring(0, rel.Length - ".zip".Length));
                return Directory.Exists(dir) ? Zip(dir) : null;
            }
            if (Path.GetFileName(rel) == "XlsDatRevisionInfo.txt")
            {
                string dir = Path.Combine(Path.GetDirectoryName(path), "dat");
                return Directory.Exists(dir) ? Encoding.ASCII.GetBytes(Md5(Zip(dir)) + "\n") : null;
            }
            return null;
        }

        // the zip of a folder's files (not its sub-folders or README files), in name order
        public static byte[] Zip(string dir)
        {
            var files = new List<string>(Directory.GetFiles(dir));
            files.Sort(StringComparer.Ordinal);
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(memory))
                {
                    zip.IsStreamOwner = false;
                    foreach (string file in files)
                    {
                        string name = Path.GetFileName(file);
                        if (name.StartsWith("README", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        byte[] data;
                        if (name.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                data = DatTable.Write(File.ReadAllText(file));
                            }
                            catch (Exception e)
                            {
                                throw new InvalidDataException(file + ": " + e.Message, e);
                            }
                            name = Path.GetFileNameWithoutExtension(name) + ".bytes";
                        }
                        else
                        {
                            data = File.ReadAllBytes(file);
                        }
                        var entry = new ZipEntry(name);
                        entry.DateTime = EntryDate;
                        entry.Size = data.Length;
                        zip.PutNextEntry(entry);
                        zip.Write(data, 0, data.Length);
                        zip.CloseEntry();
                    }
                }
                return memory.ToArray();
            }
        }

        public static string Md5(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        static string ContentType(string rel)
        {
            switch (Path.GetExtension(rel).ToLowerInvariant())
            {
                case ".xml": return "text/xml; charset=utf-8";
                case ".txt":
                case ".md5":
                case ".csv": return "text/plain; charset=utf-8";
                case ".json": return "application/json; charset=utf-8";
                case ".html": return "text/html; charset=utf-8";
                case ".zip": return "application/zip";
                default: return "application/octet-stream";
            }
        }
    }
}
