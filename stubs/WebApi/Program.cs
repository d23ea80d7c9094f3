// 商城图片服务（WebApi）的替身：POST /Images/UploadProductionPics 存下上传的图片并回答路径，GET /Images/Get?id=路径 取回图片。
// 参数：--urls 监听地址（默认 http://127.0.0.1:5080），--root 图片目录（默认当前目录下的 images）
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
string root = Path.GetFullPath(builder.Configuration["root"] ?? "images");
Directory.CreateDirectory(Path.Combine(root, "ProductionPics"));
var app = builder.Build();

// 存下表单里的第一个文件，新文件名保留原扩展名，回答 "/ProductionPics/新文件名"
app.MapPost("/Images/UploadProductionPics", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (form.Files.Count == 0) return Results.BadRequest();
    string name = Guid.NewGuid().ToString("N") + Path.GetExtension(form.Files[0].FileName);
    using (var file = File.Create(Path.Combine(root, "ProductionPics", name)))
    {
        await form.Files[0].CopyToAsync(file);
    }
    return Results.Text("/ProductionPics/" + name);
}).DisableAntiforgery();

// 返回 root 下 id 所指的文件；不存在 404，出了 root 403
app.MapGet("/Images/Get", (string id) =>
{
    string full = Path.GetFullPath(Path.Combine(root, (id ?? "").TrimStart('/', '\\')));
    if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal)) return Results.StatusCode(403);
    return File.Exists(full) ? Results.File(full, "application/octet-stream") : Results.NotFound();
});

app.Run();
