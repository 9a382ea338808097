using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using System.Text;
using System.Text.Json;

namespace DORNEVIO.Tests
{
    /// <summary>Chat, saved and broadcast to the hub, and the translation of plain text.</summary>
    [Collection("api")]
    public class HelperTests
    {
        private readonly Api api;
        public HelperTests(Api api) => this.api = api;

        [Fact]
        public async Task ChatIsSavedBroadcastAndReadBackInBothDirectionsOldestFirst()
        {
            var received = new TaskCompletionSource<JsonElement>();
            await using var hub = new HubConnectionBuilder()
                .WithUrl(new Uri(api.Server.BaseAddress, "chatHub"), o =>
                {
                    o.HttpMessageHandlerFactory = _ => api.Server.CreateHandler();
                    o.Transports = HttpTransportType.LongPolling;
                })
                .Build();
            var text = Api.Unique("hello");
            hub.On<JsonElement>("ReceiveChat", chat => { if (chat.Str("Message") == text) received.TrySetResult(chat); });
            await hub.StartAsync();

            Assert.True(api.Post("Chat/Save", new { SenderId = 901, ReceiverId = 902, Message = text }).Ok());
            var broadcast = await received.Task.WaitAsync(TimeSpan.FromSeconds(20));
            Assert.Equal(902, broadcast.Get("ReceiverId").GetInt32());

            api.Post("Chat/Save", new { SenderId = 902, ReceiverId = 901, Message = text + "-reply" });
            var chat = api.Post("Chat/GetChat", new { SenderId = 901, ReceiverId = 902 }).Data().EnumerateArray()
                .Where(x => x.Str("Message").StartsWith(text)).Select(x => x.Str("Message")).ToList();
            Assert.Equal(new[] { text, text + "-reply" }, chat);
        }

        [Fact]
        public void ChatWithoutATokenIsNotSaved()
        {
            var text = Api.Unique("nobody");
            Assert.False(api.Post("Chat/Save", new { SenderId = 903, ReceiverId = 904, Message = text }, token: null).Ok());
            Assert.DoesNotContain(api.Post("Chat/GetChat", new { SenderId = 903, ReceiverId = 904 }).Data().EnumerateArray(), x => x.Str("Message") == text);
        }

        [Fact]
        public async Task TranslationAnswersWhatTheServiceSaid()
        {
            var response = await api.CreateClient().PostAsync("api/Appointment/TranslationPlainTextToArabic",
                new StringContent("{\"PlainText\":\"Your visit is confirmed\"}", Encoding.UTF8, "application/json"));
            Assert.Equal("[ar] Your visit is confirmed", await response.Content.ReadAsStringAsync());
        }
    }
}
