using DORNEVIO.Helpers;
using Serilog;

Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

var builder = WebApplication.CreateBuilder(args);
builder.Host.UseSerilog();
// Replies keep the property names the controllers write.
builder.Services.AddControllers().AddJsonOptions(o => o.JsonSerializerOptions.PropertyNamingPolicy = null);
builder.Services.AddSignalR().AddJsonProtocol(o => o.PayloadSerializerOptions.PropertyNamingPolicy = null);

var app = builder.Build();
// The report routes write here and never create the folder.
Directory.CreateDirectory("Uploads/Reports");
app.MapControllers();
app.MapHub<ChatHub>("/chatHub");
app.Run();
