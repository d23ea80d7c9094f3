// 商城图片服务（WebApi）的替身：POST /Images/UploadProductionPics 存下上传的图片并回答路径，GET /Images/Get?id=路径 取回图片。
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace WebApi
{
    /// <summary>
    /// 图片服务
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 参数：--urls 监听地址（默认 http://127.0.0.1:5080），--root 图片目录（默认当前目录下的 images）
        /// </summary>
        public static async Task Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            string root = "images";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") url = args[i + 1];
                if (args[i] == "--root") root = args[i + 1];
            }
            root = Path.GetFullPath(root);
            Directory.CreateDirectory(root);

            var listener = new HttpListener();
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            Console.WriteLine("图片服务已启动：" + url + "，目录：" + root);

            using var stop = new CancellationTokenSource();
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Cancel(); });
            using var intr = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Cancel(); });

            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().WaitAsync(stop.Token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                try
                {
                    Handle(context, root);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
            listener.Close();
            Console.WriteLine("图片服务已停止");
        }

        private static void Handle(HttpListenerContext context, string root)
        {
            var request = context.Request;
            var response = context.Response;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path.Equals("/Images/UploadProductionPics", StringComparison.OrdinalIgnoreCase))
            {
                Upload(request, response, root);
            }
            else if (request.HttpMethod == "GET" && path.Equals("/Images/Get", StringComparison.OrdinalIgnoreCase))
            {
                Get(request, response, root);
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        /// <summary>
        /// 存下表单里的第一个文件，新文件名保留原扩展名，回答 "/ProductionPics/新文件名"
        /// </summary>
        private static void Upload(HttpListenerRequest request, HttpListenerResponse response, string root)
        {
            var boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            byte[] data = body.ToArray();
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");

            int pos = boundary.Length == 0 ? -1 : IndexOf(data, delimiter, 0);
            while (pos >= 0)
            {
                int headerStart = pos + delimiter.Length + 2;
                int contentStart = IndexOf(data, headerEnd, headerStart);
                int next = IndexOf(data, delimiter, headerStart);
                if (contentStart < 0 || next < 0) break;
                string headers = Encoding.UTF8.GetString(data, headerStart, contentStart - headerStart);
                contentStart += headerEnd.Length;
                string fileName = FileNameOf(headers);
                if (fileName != null)
                {
                    string name = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
                    Directory.CreateDirectory(Path.Combine(root, "ProductionPics"));
                    using (var file = File.Create(Path.Combine(root, "ProductionPics", name)))
                    {
                        file.Write(data, contentStart, next - 2 - contentStart);
                    }
                    Write(response, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("/ProductionPics/" + name));
                    return;
                }
                pos = next;
            }
            response.StatusCode = 400;
        }

        /// <summary>
        /// 返回 root 下 id 所指的文件；不存在 404，出了 root 403
        /// </summary>
        private static void Get(HttpListenerRequest request, HttpListenerResponse response, string root)
        {
            string id = (request.QueryString["id"] ?? "").TrimStart('/', '\\');
            string full = Path.GetFullPath(Path.Combine(root, id));
            if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                response.StatusCode = 403;
                return;
            }
            if (!File.Exists(full))
            {
                response.StatusCode = 404;
                return;
            }
            Write(response, "application/octet-stream", File.ReadAllBytes(full));
        }

        private static string FileNameOf(string headers)
        {
            var star = Regex.Match(headers, "filename\\*=(?:utf-8|UTF-8)''([^;\\r\\n]+)");
            if (star.Success) return Uri.UnescapeDataString(star.Groups[1].Value.Trim('"'));
            var plain = Regex.Match(headers, "filename=\"?([^\";\\r\\n]*)\"?");
            return plain.Success ? plain.Groups[1].Value : null;
        }

        private static void Write(HttpListenerResponse response, string contentType, byte[] bytes)
        {
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            if (start > data.Length) return -1;
            int i = data.AsSpan(start).IndexOf(pattern);
            return i < 0 ? -1 : start + i;
        }
    }
}
