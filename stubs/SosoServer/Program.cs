// 替身：歌曲解析服务（y.musicparse.example/qqmusic/soso）在此无法访问，本程序在本机回环地址上代替它。
// 用法：mono SosoServer.exe <端口>；接收 multipart/form-data 字段 name，返回歌名或歌手包含该文本的歌曲（JSON 数组）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace SosoServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var serializer = new JavaScriptSerializer();
            // 歌曲目录：与程序放在一起的 songs.json
            var songs = serializer.Deserialize<List<Dictionary<string, string>>>(
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "songs.json"), Encoding.UTF8));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            while (true)
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string name = FormField(body, context.Request.ContentType, "name");
                var found = name == "" ? new List<Dictionary<string, string>>()
                    : songs.Where(s => s["name"].Contains(name) || s["singer"].Contains(name)).ToList();
                byte[] answer = Encoding.UTF8.GetBytes(serializer.Serialize(found));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        // 从 multipart/form-data 正文中取出字段的值，没有时为空
        static string FormField(string body, string contentType, string field)
        {
            string boundary = "--" + (contentType ?? "").Split(new[] { "boundary=" }, StringSplitOptions.None).Last().Trim('"');
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int start = part.IndexOf("\r\n\r\n");
                if (start > 0 && part.Substring(0, start).Contains("name=\"" + field + "\""))
                {
                    string value = part.Substring(start + 4);
                    return value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                }
            }
            return "";
        }
    }
}
