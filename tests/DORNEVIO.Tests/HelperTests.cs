/*
 * Exercises the chat save and history routes, the chat hub, and the plain-text translation route.
 * Listen opens a hub connection signed in as one user. Its task completes with the first message
 * starting with the test's unique text, so messages from other tests are ignored. The chat test
 * starts every connection before posting, awaits each task, and disposes the hubs before reading
 * the history. The translation test posts raw JSON and compares the raw body.
 */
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

        // A hub connection signed in as the user, with the first chat message of the test that reaches it.
        private async Task<(HubConnection hub, Task<JsonElement> first)> Listen(int userId, string text)
        {
            var received = new TaskCompletionSource<JsonElement>();
            var hub = new HubConnectionBuilder()
                .WithUrl(new Uri(api.Server.BaseAddress, "chatHub"), o =>
                {
                    // The handler comes from the in-process server, so the connection never opens
                    // a socket of its own; long polling is chosen because it runs as ordinary HTTP
                    // requests through that handler.
                    o.HttpMessageHandlerFactory = _ => api.Server.CreateHandler();
                    o.Transports = HttpTransportType.LongPolling;
                    o.AccessTokenProvider = () => Task.FromResult(Api.Token(userId));
                })
                .Build();
            // TrySetResult keeps only the first matching message, and later matches are dropped
            // rather than throwing.
            hub.On<JsonElement>("ReceiveChat", chat => { if (chat.Str("Message").StartsWith(text)) received.TrySetResult(chat); });
            await hub.StartAsync();
            // The 20-second WaitAsync turns a message that never arrives into a TimeoutException
            // at the await instead of a hung test.
            return (hub, received.Task.WaitAsync(TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public async Task ChatIsSavedSentToItsTwoUsersAndReadBackInBothDirectionsOldestFirst()
        {
            var text = Api.Unique("hello");
            // Each connection is started and awaited before the save, so none can miss the
            // broadcast.
            var (receiver, toReceiver) = await Listen(902, text);
            var (sender, toSender) = await Listen(901, text);
            var (other, toOther) = await Listen(905, text);

            Assert.True(api.Post("Chat/Save", new { SenderId = 901, ReceiverId = 902, Message = text }).Ok());
            Assert.Equal(902, (await toReceiver).Get("ReceiverId").GetInt32());
            Assert.Equal(text, (await toSender).Str("Message"));
            // Messages reach a connection in order: the first the third user gets is its own.
            Assert.True(api.Post("Chat/Save", new { SenderId = 901, ReceiverId = 905, Message = text + "-other" }).Ok());
            Assert.Equal(text + "-other", (await toOther).Str("Message"));
            foreach (var hub in new[] { receiver, sender, other }) await hub.DisposeAsync();

            api.Post("Chat/Save", new { SenderId = 902, ReceiverId = 901, Message = text + "-reply" });
            // Only the unique prefix is kept, so rows from other runs between users 901 and 902 do
            // not affect the expected order.
            var chat = api.Post("Chat/GetChat", new { SenderId = 901, ReceiverId = 902 }).Data().EnumerateArray()
                .Where(x => x.Str("Message").StartsWith(text)).Select(x => x.Str("Message")).ToList();
            Assert.Equal(new[] { text, text + "-reply" }, chat);
        }

        [Fact]
        public void ChatWithoutATokenIsNotSaved()
        {
            var text = Api.Unique("nobody");
            // The save carries no token, and the history read afterwards uses the default token to
            // show that no row was written.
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
