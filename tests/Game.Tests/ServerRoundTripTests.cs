using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using DavinciConnector;
using Spitfire;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Client requests through the real QueueExecutor and UnityHttpExecutor (encryption, signing,
    /// status and error headers) against the game server stand-in on a free loopback port.
    /// </summary>
    public class ServerRoundTripTests : IDisposable
    {
        readonly GameServer.Server m_server;
        readonly QueueExecutor m_queue;

        public ServerRoundTripTests()
        {
            m_server = new GameServer.Server(GameServer.Server.FreePort());
            m_server.Start();
            byte[] key = Encryption.StringToByteArray(Ruzzle.Environment.GetParameterValue("sharedKey"));
            m_queue = new QueueExecutor("http://127.0.0.1:" + m_server.Port + "/api/", 1, new MemoryPersistence(), new UnityHttpExecutor(), key);
            m_queue.Platform = "android";
            m_queue.Version = "2.1.2";
            m_queue.Locale = "en_US";
        }

        public void Dispose()
        {
            m_server.Dispose();
        }

        /// <summary>
        /// Queues the request and runs the queue's frames until the receiver is called.
        /// </summary>
        (T, Error) Send<T>(Request<T> request) where T : Response
        {
            T answer = null;
            Error error = null;
            bool done = false;
            m_queue.QueueRequest(request, (response, e) => { answer = response; error = e; done = true; });
            var clock = Stopwatch.StartNew();
            while (!done && clock.ElapsedMilliseconds < 10000)
            {
                m_queue.Update();
                Thread.Sleep(2);
            }
            Assert.True(done, "no answer to " + request.GetType().Name);
            return (answer, error);
        }

        [Fact]
        public void RegisterLoginAndErrors()
        {
            string hash = Encryption.Encode("secret");
            var (registered, error) = Send(new RequestRegister { user = new SessionUser { username = "Tester", password = hash, deviceId = "device-1" } });
            Assert.Null(error);
            Assert.True(registered.userId > 0);

            var (_, taken) = Send(new RequestRegister { user = new SessionUser { username = "tester", password = hash } });
            Assert.True(Utils.IsServerError(taken, ServerError.USER_ALREADY_EXIST));
            Assert.Equal(3, Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(((ServerError)taken).ServerDescription).Length);

            var (_, wrong) = Send(new RequestLogin { user = new SessionUser { username = "Tester", password = Encryption.Encode("other") } });
            Assert.True(Utils.IsServerError(wrong, ServerError.WRONG_PASSWORD));
            var (_, unknown) = Send(new RequestLogin { user = new SessionUser { username = "Nobody", password = hash } });
            Assert.True(Utils.IsServerError(unknown, ServerError.UNKOWN_USERNAME));

            var (device, _) = Send(new RequestDeviceLogin { user = new SessionUser { deviceId = "device-1", userId = -1 } });
            Assert.Equal(hash, device.password);

            var (user, loginError) = Send(new RequestLogin { user = new SessionUser { username = device.username, password = device.password } });
            Assert.Null(loginError);
            Assert.Equal(registered.userId, user.userId);
            Assert.False(string.IsNullOrEmpty(user.session));
            Assert.NotEqual(registered.session, user.session);
        }
        CacheableGameLists Refresh()
        {
            var (lists, error) = Send(new RequestRefreshCache
            {
                requests = new List<RequestGameList> { new RequestGameList(), new RequestGameList(), new RequestGameList(), new RequestGameList() },
                includeTournaments = true
            });
            Assert.Null(error);
            Assert.Equal(4, lists.cacheableGameList.Count);
            return lists;
        }

        /// <summary>
        /// The game lists after login; a game against a random opponent runs through its three
        /// rounds and moves from the running games to the finished ones.
        /// </summary>
        [Fact]
        public void GameListsAndARandomGameToItsEnd()
        {
            var (player, error) = Send(new RequestRegister { user = new SessionUser { username = "Lister", password = Encryption.Encode("pw") } });
            Assert.Null(error);
            m_queue.UserId = player.userId;
            m_queue.Session = player.session;

            CacheableGameLists lists = Refresh();
            Assert.All(lists.cacheableGameList, list => Assert.Empty(list.games));
            Assert.Null(lists.tournament); // none until the player plays in the running tournament

            var (game, createError) = Send(new RequestCreateGame { game = new Spitfire.Game { language = 0, player2User = new RuzzleUser { userId = -1 }, requestedRanking = 1500 } });
            Assert.Null(createError);
            Assert.True(game.id > 0);
            Assert.NotEqual(-1, game.player2User.userId);
            Assert.Equal(game.id, Assert.Single(Refresh().cacheableGameList[2].games).id);

            for (int i = 0; i < 3; i++)
            {
                GameRound round = game.CurrentRound;
                Assert.True(round.player2Done);
                Assert.Equal(16, round.board.board.Length);
                round.player1Moves = "0,1;4,5,6";
                round.player1MoveTimes = "1000;5000";
                round.player1Score = 100;
                round.player1Done = true;
                var (answer, playError) = Send(new RequestPlayRound { round = round, xpGained = 10 });
                Assert.Null(playError);
                game = answer.game;
            }
            Assert.Equal(GameState.FINISHED, game.state);
            Assert.Equal(300, game.player1Score);

            lists = Refresh();
            Assert.Empty(lists.cacheableGameList[2].games);
            Assert.Equal(game.id, Assert.Single(lists.cacheableGameList[3].games).id);
        }
        void SignIn(string name)
        {
            var (player, error) = Send(new RequestRegister { user = new SessionUser { username = name, password = Encryption.Encode("pw") } });
            Assert.Null(error);
            m_queue.UserId = player.userId;
            m_queue.Session = player.session;
        }

        long Balance(string currency)
        {
            var (wallet, error) = Send(new RequestGetBalance { currency = currency });
            Assert.Null(error);
            Assert.Equal(currency, wallet.currency.ToString());
            return wallet.amount;
        }

        /// <summary>
        /// A purchase in coins credits the product's wallet; AddInk charges the ink at the
        /// RefillInk rate; too few coins and real money without a store both fail.
        /// </summary>
        [Fact]
        public void PurchasesMoveCoinsChipsAndInk()
        {
            SignIn("Shopper");
            var (details, _) = Send(new RequestCommerceDetails());
            Func<string, CommerceProduct> product = name => details.products.Find(p => p.name == name);
            long coins = Balance("1"), chips = Balance("8"), ink = Balance("6");

            CommerceProduct pack = product("ChipsPack1");
            Assert.Null(Send(new RequestPurchase { product = pack, currency = "1" }).Item2);
            Assert.Equal(coins - pack.prices[0].amount, Balance("1"));
            Assert.Equal(chips + pack.walletAmount.amount, Balance("8"));

            CommerceProduct addInk = product("AddInk");
            addInk.walletAmount.amount = 40;
            Assert.Null(Send(new RequestPurchase { product = addInk, currency = "1" }).Item2);
            Assert.Equal(ink + 40, Balance("6"));
            Assert.Equal(coins - pack.prices[0].amount - 20, Balance("1"));

            Assert.NotNull(Send(new RequestPurchase { product = product("InkBottleUpgrade4"), currency = "1" }).Item2);
            Assert.True(Utils.IsServerError(Send(new RequestPurchase { product = product("RuzzleCoinStack1"), currency = "3", receipt = "r" }).Item2, ServerError.INVALID_RECEIPT));
        }

        /// <summary>
        /// A team is created (a taken name is refused), a team game is chosen with a bet in chips
        /// and played to its end, and the result counts for the team.
        /// </summary>
        [Fact]
        public void TeamGameWithABet()
        {
            SignIn("Captain");
            var (created, error) = Send(new RequestCreateTeam { team = new Team { name = "Word Nerds", icon = 1 } });
            Assert.Null(error);
            Assert.Equal(created.team.teamId, created.user.teamDetails.teamId);
            Assert.Contains(created.team.members, m => m.user.userId == m_queue.UserId);
            Assert.True(Utils.IsServerError(Send(new RequestCreateTeam { team = new Team { name = "word nerds" } }).Item2, ServerError.INVALID_TEAMNAME));

            var (offers, _) = Send(new RequestRequestTeamGame { gameLanguage = 0 });
            Assert.Equal(3, offers.games.Count);
            long chips = Balance("8");
            var (accepted, acceptError) = Send(new RequestAcceptTeamGame { game = offers.games[0], betAmount = 10 });
            Assert.Null(acceptError);
            Assert.Equal(chips - 10, Balance("8"));

            TeamGame game = accepted.game;
            for (int i = 0; i < 3; i++)
            {
                GameRound round = game.CurrentRound;
                round.player1Score = 1000;
                round.player1Done = true;
                var (result, playError) = Send(new RequestPlayTeamplayRound { round = round });
                Assert.Null(playError);
                game = result.game;
                if (i == 2)
                {
                    Assert.Equal(1, result.team.stats.won);
                }
            }
            Assert.Equal(GameState.FINISHED, game.state);
            Assert.Equal(chips - 10 + (long)(10 * game.odds), Balance("8"));
        }
    }
}
