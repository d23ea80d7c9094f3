/*
 * Posts one local file, plus optional form fields, as multipart/form-data and returns the response
 * body as a string, blocking until the request finishes.
 */
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;

namespace RalbeDex._0.CommonLib
{
    /// <summary>
    /// 商城图片服务
    /// </summary>
    public class WebApiHelper
    {
        /// <summary>
        /// One client shared by every call, so connections are reused across uploads.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// 以 multipart/form-data 上传一个文件（fields 不为 null 时一并提交），返回服务器的应答（存下的图片路径）；上传失败返回空串
        /// </summary>
        public static string UploadFilesToRemoteUrl(string url, string file, NameValueCollection fields)
        {
            using (var content = new MultipartFormDataContent())
            {
                if (fields != null)
                {
                    foreach (string key in fields.AllKeys)
                    {
                        content.Add(new StringContent(fields[key]), key);
                    }
                }
                // The whole file is read into memory, outside the try, so read errors propagate;
                // the part is named "file" and carries the name without its directory.
                content.Add(new ByteArrayContent(File.ReadAllBytes(file)), "file", Path.GetFileName(file));
                try
                {
                    using (var response = client.PostAsync(url, content).GetAwaiter().GetResult())
                    {
                        // A non-success status and a request failure both give "", so callers
                        // cannot tell them apart.
                        if (!response.IsSuccessStatusCode) return "";
                        return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
                catch (HttpRequestException)
                {
                    return "";
                }
            }
        }
    }
}
