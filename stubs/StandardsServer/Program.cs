// Stand-in for the CADD standards web server that ZenlaZa and RenbeTix read (GlobalVars.FTPWebPrefix +
// GlobalVars.FTPDomain): a small HTTP file server with IIS-style directory listings. It serves the folder it is
// given as the site root at http://localhost:<port>/: a file's path answers the file, a folder's path its listing
// (one entry a line: last-write time, "<dir>" or the size in bytes, and a link with the absolute path), anything
// else 404. Repeated slashes in a path count as one, as IIS treats them.
// Start: dotnet run --project stubs/StandardsServer -- <folder> [port]   (port 8080 when not given)
// and point the programs at it with the environment variables FTPWebPrefix=http:// and FTPDomain=localhost:<port>.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace StandardsServer
{
    public static class Program
    {
        private static readonly CultureInfo usCulture = new CultureInfo("en-US");

        public static int Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("Usage: StandardsServer <folder> [port]");
                return 1;
            }
            string root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(args[0]));
            string port = args.Length > 1 ? args[1] : "8080";

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + root + " at http://localhost:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, root);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(context.Request.RawUrl + ": " + ex.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        /// <summary>
        /// Answers one request with the file, the folder's listing, or 404.
        /// </summary>
        private static void Answer(HttpListenerContext context, string root)
        {
            string[] segments = context.Request.RawUrl.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            string path = Path.GetFullPath(Path.Combine(new[] { root }.Concat(segments).ToArray()));
            bool inRoot = path == root || path.StartsWith(root + Path.DirectorySeparatorChar);
            byte[] body;
            if (inRoot && File.Exists(path))
            {
                body = File.ReadAllBytes(path);
                context.Response.ContentType = "application/octet-stream";
            }
            else if (inRoot && Directory.Exists(path))
            {
                body = Encoding.UTF8.GetBytes(Listing(path, segments));
                context.Response.ContentType = "text/html; charset=utf-8";
            }
            else
            {
                context.Response.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("404 - File or directory not found.");
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// The folder's listing as IIS writes it, folders first, each in name order.
        /// </summary>
        private static string Listing(string folder, string[] segments)
        {
            string href = "/" + string.Concat(segments.Select(s => Uri.EscapeDataString(s) + "/"));
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><title>localhost - " + href + "</title></head><body><pre>\r\n");
            foreach (string sub in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                html.Append(Entry(Directory.GetLastWriteTime(sub), "<dir>", href + Uri.EscapeDataString(Path.GetFileName(sub)) + "/", Path.GetFileName(sub)));
            }
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                html.Append(Entry(File.GetLastWriteTime(file), new FileInfo(file).Length.ToString(CultureInfo.InvariantCulture), href + Uri.EscapeDataString(Path.GetFileName(file)), Path.GetFileName(file)));
            }
            html.Append("</pre></body></html>");
            return html.ToString();
        }

        private static string Entry(DateTime modified, string sizeOrDir, string href, string name)
        {
            return string.Format(usCulture, "{0,10} {1,8} {2} <A HREF=\"{3}\">{4}</A><br>\r\n", modified.ToString("M/d/yyyy", usCulture), modified.ToString("h:mm tt", usCulture), WebUtility.HtmlEncode(sizeOrDir.PadLeft(12)), href, WebUtility.HtmlEncode(name));
        }
    }
}
