/*
 * Runs the client side of game actions and keeps four cached GameList entries ("requests",
 * "invites", "games", "finishedGames") and the per-game cache entries in step with the server.
 * Each public action queues a request through QueueExecutor. PlayRound, RequestRandomOpponent,
 * DeclineGameInvite and ResignGame change the cache before the request and reconcile in the
 * callback; the other actions touch the cache only on success. Init must run first so GameList
 * entries can be serialized and GameListRefreshedEvent fires. InitOnLogin then loads all lists and
 * the player's stats. Callers that pass a receiver get errors; most other actions ignore them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DavinciConnector;
using UnityEngine;

namespace Spitfire
{
    public class GameMethods : Methods
    {
        /// <summary>
        /// Raised by OnGameListRefreshed once a request of any type listed in Init has completed.
        /// </summary>
        public static event Action GameListRefreshedEvent;

        private static GameListsReceiver receiver;

        private static RequestReceiver<UserStatistics> statisticsRequestReceiver;

        private static RequestReceiver<Game> refreshRequestReceiver;

        private static RequestReceiver<Game> getGameReceiver;

        public static void Init()
        {
            // Without this registration, GameList entries could not be stored as id lists, so it
            // must happen before any GameList is cached.
            Cache.RegisterCacheSerializer(typeof(GameList), new GameListCacheSerializer());

            // The handler ignores both arguments, so every completed request of these types fires
            // GameListRefreshedEvent.
            QueueExecutor.ListenToRequests(OnGameListRefreshed, new[] {
                typeof(RequestAcceptGame),
                typeof(RequestCreateGame),
                typeof(RequestDeclineGame),
                typeof(RequestPlayRound),
                typeof(RequestResignGame),
                typeof(RequestReadGame),
                typeof(RequestRefreshCache),
                typeof(RequestSendChatMessage)
            });
        }

        public static void InitOnLogin()
        {
            // Needs UserMethods.Player to be set, because the stats request reads its userId. Both
            // callbacks ignore their results; GetAllGameLists still caches the lists it receives.
            GetAllGameLists((GameLists statistics, Error error) => { });

            QueueExecutor.QueueRequest(
                new RequestReadAllPlayerStats()
                    {
                        user = new User {userId = UserMethods.Player.userId}
                    },
                (UserStatistics statistics, Error error) => { });
        }

        static void OnGameListRefreshed(Type request, Response response)
        {
            // The null check matters because invoking an event that has no subscribers throws
            // NullReferenceException.
            if (GameListRefreshedEvent != null) GameListRefreshedEvent.Invoke();
        }

        public static void RegisterListener(Action action)
        {
            // Handlers stay on this static event until they are removed; adding the same action
            // twice makes it run twice per refresh.
            GameListRefreshedEvent += action;
        }

        public static void UnregisterListener(Action action)
        {
            GameListRefreshedEvent -= action;
        }

        public static GameLists GetAllGameListsFromCache()
        {
            // No request is made, and doCache is false, so nothing is written back. ProcessGames
            // still sets each list's type, filters finished games by the clear date and updates
            // rounds in memory. A missing cache entry yields an empty list.
            return new GameLists
                {
                    Requests = ProcessGames(Cache.GetCacheEntry<GameList>("requests"),"requests", doCache:false),
                    Invites = ProcessGames(Cache.GetCacheEntry<GameList>("invites"), "invites", doCache: false),
                    Games = ProcessGames(Cache.GetCacheEntry<GameList>("games"), "games", doCache: false),
                    FinishedGames = ProcessGames(Cache.GetCacheEntry<GameList>("finishedGames"), "finishedGames", doCache: false),
                };
        }

        static IList<Game> GetGamesFromGameList(GameList gameList)
        {
            if (gameList == null || gameList.games == null)
            {
                return new List<Game>();
            }
            return gameList.games;
        }

        public static void GetAllGameLists(GameListsReceiver receiver = null)
        {
            // The four RequestGameList entries are built from the cached lists (null where none
            // exists) in a fixed order: requests, invites, games, finishedGames. The response is
            // read back by the same indexes 0 to 3, so the two orders must match.
            var requests = new List<RequestGameList>
                {
                    new RequestGameList().InitWithGameList(Cache.GetCacheEntry<GameList>("requests")),
                    new RequestGameList().InitWithGameList(Cache.GetCacheEntry<GameList>("invites")),
                    new RequestGameList().InitWithGameList(Cache.GetCacheEntry<GameList>("games")),
                    new RequestGameList().InitWithGameList(Cache.GetCacheEntry<GameList>("finishedGames"))
                };

            QueueExecutor.QueueRequest(
                new RequestRefreshCache
                    {
                        requests = requests,
                        includeTournaments = true
                    },
                (CacheableGameLists lists, Error error) =>
                    {
                        if (error != null)
                        {
                            // On error the receiver gets null lists and the cache is left
                            // unchanged.
                            if (receiver != null) receiver.Invoke(null, error);
                        }
                        else
                        {
                            // Passing doCache true replaces each cached list with the server's
                            // version, after finished games have been filtered by the clear date.
                            GameLists gameLists = new GameLists
                                {
                                    Requests = ProcessGames(lists.cacheableGameList[0], "requests",true),
                                    Invites = ProcessGames(lists.cacheableGameList[1], "invites", true),
                                    Games = ProcessGames(lists.cacheableGameList[2], "games", true),
                                    FinishedGames = ProcessGames(lists.cacheableGameList[3], "finishedGames", true),
                                };

                            // The tournament is stored and the leaderboards updated only when one
                            // comes back. The achievement check also runs only in this case, and
                            // only if the filtered FinishedGames list is non-empty.
                            if (lists.tournament != null)
                            {
                                TournamentMethods.tournament = lists.tournament;
                                TournamentMethods.UpdateLeaderboards();
                                Cache.DoCache(lists.tournament);

                                // -- Let's check new achievement called "winning streak"
                                if (gameLists.FinishedGames.Count > 0)
                                {
                                    AchievementHelper.CheckAchievementForFinishedGames(gameLists.FinishedGames as List<Game>);
                                }
                            }                        

                            // The receiver runs after all four lists are cached, so it can read
                            // them from the cache straight away.
                            if (receiver != null) receiver.Invoke(gameLists, null);
                        }
                    });
        }

        /// <summary>
        /// Returns a new, uncached empty list for a null GameList. Otherwise a null games list
        /// becomes empty, the list type is stamped and finished games are filtered before caching,
        /// so filtered-out games are never stored. Rounds are updated on the games of the list that
        /// DoCache returned.
        /// </summary>
        static IList<Game> ProcessGames(GameList gameList, string gameListType, bool doCache = true)
        {
            if (gameList == null)
            {
                return new List<Game>();
            }

            if (gameList.games == null) gameList.games = new List<Game>();

            gameList.GameListType = gameListType;

            // Remove the games above the cleardate
            if (gameListType == "finishedGames")
            {
                RemoveCompletedGamesAboveClearDate(gameList);
            }

            if (doCache)
            {
                // From here on the instance returned by DoCache is used, and its games are what
                // get updated and returned.
                gameList = Cache.DoCache(gameList);
            }

            foreach (var game in gameList.games)
            {
                game.UpdateRounds();
            }


            return gameList.games;
        }

        private static void RemoveCompletedGamesAboveClearDate(GameList gameList)
        {
            // Get the completed games clear date
            long clearCompletedGamesDate = PlayerPrefsX.GetLong("clear.completed.games.date");
            // The stored value is read as DateTime ticks and compared with each game's
            // lastUpdated, which is a Unix time converted by CommonHelper.FromUnixTime.
            DateTime clearDate = new DateTime(clearCompletedGamesDate);

            // A stored value of 0 or less means no clear date, and the list is left untouched.
            if (clearCompletedGamesDate > 0)
            {
                // Games are collected first and removed afterwards, because removing from a List
                // inside a foreach over it throws InvalidOperationException.
                var gamesToDelete = new List<Game>();

                // build a list of all games that need to be deleted from the listing
                foreach (Game game in gameList.games)
                {
                    // Locale game update time
                    DateTime gameUpdateTime = CommonHelper.FromUnixTime(game.lastUpdated);

                    // Only games last updated strictly before the clear date are removed; a game
                    // updated exactly at that moment stays.
                    if (gameUpdateTime < clearDate)
                    {
                        gamesToDelete.Add(game);
                    }
                }

                // If there are games to be deleted
                if (gamesToDelete.Count > 0)
                {
                    // Remove them from game list
                    foreach (var game in gamesToDelete)
                    {
                        gameList.games.Remove(game);
                    }
                }
            }
        }

        public static Game GetGameFromCache(long gameId)
        {
            // The game must already be cached; there is no null check before UpdateRounds.
            Game game = Cache.GetCacheEntry<Game>(gameId);
            game.UpdateRounds();
            return game;
        }

        public static void GetGame(long gameId, RequestReceiver<Game> receiver)
        {
            // The receiver must not be null, because it is invoked on both the error and the
            // success paths.
            QueueExecutor.QueueRequest(
                new RequestReadGame
                    {
                        game = new Game {id = gameId}
                    },
                (Game game, Error error) =>
                    {
                        if (error != null)
                        {
                            receiver.Invoke(null, error);
                        }
                        else
                        {
                            // The caller receives the instance returned by DoCache, with its
                            // rounds updated.
                            game = Cache.DoCache<Game>(game);
                            game.UpdateRounds();
                            receiver.Invoke(game, error);
                        }
                    });
        }

        public static void PlayRound(Game game, GameRoundResult result, RequestReceiver<GameResponse> reciever)
        {
            // Do experience and levels
            // Level is computed before the experience is added, since WillLevelUp adds it itself.
            UserMethods.Player.userProgress.userExperienceLevel = UserMethods.WillLevelUp(result.Experience) ? UserMethods.GetCurrentLevelNumber() + 1 : UserMethods.GetCurrentLevelNumber();
            UserMethods.Player.userProgress.userExperience += result.Experience;

            // The round's results are written into the game's current round in place. wordsInRound
            // is the number of moves.
            GameRound round = game.CurrentRound;
            round.swipeDistance = result.SwipeDistance;
            round.wordsInRound = result.Moves.Count;
            round.longestWord = result.LongestWord;
            round.bestWord = result.BestWord;
            round.bestWordScore = result.BestWordScore;
            round.xpGained = result.Experience; 
            round.inkGained = result.Ink;

            // IsPlayer1 decides which side's moves, move times, done flag and score are written;
            // the round score is also added to that player's game total.
            if(game.IsPlayer1)
            {
                round.player1Moves = GameHelper.EncodeMoves(result.Moves);
                round.player1MoveTimes = GameHelper.EncodeMoveTimes(result.Moves);
                round.player1Done = true;
                round.player1Score = result.Score;
                game.player1Score += result.Score;
            }
            else
            {
                round.player2Moves = GameHelper.EncodeMoves(result.Moves);
                round.player2MoveTimes = GameHelper.EncodeMoveTimes(result.Moves);
                round.player2Done = true;
                round.player2Score = result.Score;
                game.player2Score += result.Score;
            }

            // The game moves to the next round only when the opponent has already finished this
            // one; otherwise only this player's half is recorded.
            if (round.OpponentDone)
            {
                game.round++;
                game.UpdateRounds();

                // Example: finishing round 2 with the opponent done gives round 3, which is set
                // back to 2 and the game is marked finished.
                if(game.round > 2)
                {
                    // Overcorrect round
                    game.round = 2;

                    // Move game to finished games
                    game.state = GameState.FINISHED;

                    // The "games" list must already be cached. The game moves to the front of
                    // finishedGames only if its id is in the active list.
                    GameList games = Cache.GetCacheEntry<GameList>("games");

                    // If the game is in the active games list also update that
                    if (games.games.Any(item => item.id == game.id))
                    {
                        games.games.Remove(game);

                        GameList finishedGames = Cache.GetCacheEntry<GameList>("finishedGames");
                        finishedGames.games.Insert(0, game);

                        Cache.DoCache(finishedGames);

                        game.UpdateRounds();

                        Cache.DoCache(games);
                    }

                }
            }
            // Cache it
            Cache.DoCache(game);

            // The request sends the round together with the XP and ink copied from the result; its
            // API attribute marks it as persisted.
            QueueExecutor.QueueRequest(
                new RequestPlayRound
                    {
                        round = round,
                        xpGained = round.xpGained,
                        inkGained = round.inkGained
                    },
                (GameResponse gameResponse, Error error) =>
                {
                    // On error the receiver gets the error and the optimistic local changes
                    // remain.
                    if (error != null)
                    {
                        reciever(null, error);
                    }
                    else
                    {
                        // The receiver runs before the response is cached, so during the call the
                        // cache still holds the local state.
                        reciever(gameResponse, error);

                        // Process gameresponse - Update now outdates user xp information, so it is not sure to use it
                        game = Cache.DoCache(gameResponse.game);

                        GameList games = Cache.GetCacheEntry<GameList>("games");

                        // If the game is in the active games list also update that
                        if (games.games.Any(item => item.id == gameResponse.game.id))
                        {
                            // The server's state decides whether the game moves to finishedGames.
                            // The local move made earlier may already have put it there, which the
                            // index lookup below handles.
                            bool finished = gameResponse.game.ParsedState == GameState.FINISHED;

                            if (finished)
                            {
                                games.games.Remove(game);

                                GameList finishedGames = Cache.GetCacheEntry<GameList>("finishedGames");
                                // finished games should always have a header cached
                                int index = finishedGames.games.FindIndex(item => item.id == gameResponse.game.id);
                                // FindIndex returns -1 if the game was never moved locally; it is
                                // then inserted at the front.
                                if (index < 0) finishedGames.games.Insert(0, gameResponse.game);
                                else finishedGames.games[index] = gameResponse.game;
                                Cache.DoCache(finishedGames);
                            }
                            game.UpdateRounds();
                            Cache.DoCache(games);
                        }
                    }
                });
        }

        public static void RequestRandomOpponent(int language)
        {
            // The "requests" entry may be missing; in that case a new list holding only the
            // placeholder is created.
            GameList gameList = Cache.GetCacheEntry<GameList>("requests");
            // A placeholder with no id and opponent -1 shows the pending request at once; it is
            // removed when the request fails or is matched.
            Game game = new Game
                {
                    language = language,
                    dictionaryVersion = GameHelper.GetDictionaryVersionForLanguage(language),
                    player2User = new RuzzleUser {userId = -1}
                };

            if (gameList != null)
            {
                gameList.games.Add(game);
            }
            else
            {
                gameList = new GameList
                    {
                        games = new List<Game>
                            {
                                game
                            },
                        GameListType = "requests"
                    };
            }

            Cache.DoCache(gameList);

            // If no stats are cached for this language, a ranking of 1500 is requested; otherwise
            // the cached ranking is cast to int.
            var ranking = 1500L;
            var stats = StatisticMethods.GetPlayerStatsFromCache(language);
            if (stats != null)
            {
                ranking = stats.ranking;
            }

            // The request sends its own Game object, so the placeholder in the cache never gets
            // the server's id.
            QueueExecutor.QueueRequest(
                new RequestCreateGame
                    {
                        game = new Game
                            {
                                language = language,
                                dictionaryVersion = GameHelper.GetDictionaryVersionForLanguage(language),
                                requestedRanking = (int) ranking,
                                player2User = new RuzzleUser {userId = -1}
                            }
                    },
                (Game g, Error error) =>
                    {
                        if (error != null)
                        {
                            RemoveRandomOpponentPlaceholder(game);
                        }
                        else
                        {
                            // Only a matched game (positive id and a real opponent) replaces the
                            // placeholder. A successful reply without a match leaves the
                            // placeholder in the requests list.
                            if (g != null && g.id > 0 && g.player2User != null && g.player2User.userId != -1)
                            {
                                RemoveRandomOpponentPlaceholder(game);
                                Cache.DoCache(g);
                                // The "games" list must already be cached for the matched game to
                                // be appended.
                                gameList = Cache.GetCacheEntry<GameList>("games");
                                gameList.games.Add(g);
                                Cache.DoCache(gameList);
                            }
                        }
                    });
        }

        private static void RemoveRandomOpponentPlaceholder(Game placeholder)
        {
            // The placeholder is looked for first as the same object. If the requests list has
            // been rebuilt since, any unsaved placeholder with opponent -1 in the same language is
            // used instead. At most one entry is removed per call.
            GameList requests = Cache.GetCacheEntry<GameList>("requests");
            if (requests == null || requests.games == null) return;
            int index = requests.games.IndexOf(placeholder);
            if (index < 0) index = requests.games.FindIndex(item => item.id <= 0 && item.player2User != null && item.player2User.userId == -1 && item.language == placeholder.language);
            if (index < 0) return;
            requests.games.RemoveAt(index);
            Cache.DoCache(requests);
        }

        public static void SendGameInvite(long userId, int language)
        {
            // Nothing is cached before the reply. On success the game goes to the end of the
            // "requests" list, which must exist; errors are dropped.
            QueueExecutor.QueueRequest(
                new RequestCreateGame
                    {
                        game = new Game
                            {
                                language = language,
                                dictionaryVersion = GameHelper.GetDictionaryVersionForLanguage(language),
                                player2User = new RuzzleUser {userId = userId}
                            }
                    },
                (Game game, Error error) =>
                    {
                        if (error != null)
                        {
                        }
                        else
                        {
                            game = Cache.DoCache(game);

                            GameList gameList = Cache.GetCacheEntry<GameList>("requests");
                            gameList.games.Add(game);
                            Cache.DoCache(gameList);
                        }
                    });
        }

        public static void AcceptGameInvite(long gameId, int language, int type)
        {
            // On success the game is removed from invites by id and, unless type is
            // TeamplayHelper.TeamInviteType, inserted at the front of "games". Team invites are
            // therefore not shown among active games.
            QueueExecutor.QueueRequest(
                new RequestAcceptGame
                    {
                        game = new Game
                            {
                                id = gameId,
                                language = language,
                                dictionaryVersion = GameHelper.GetDictionaryVersionForLanguage(language)
                            }
                    },
                (Game game, Error error) =>
                    {
                        if (error != null)
                        {
                        }
                        else
                        {
                            game = Cache.DoCache(game);

                            GameList invites = Cache.GetCacheEntry<GameList>("invites");
                            if (invites.games.Exists(item => item.id == gameId))
                            {
                                // Delete from cache
                                invites.games.RemoveAll(item => item.id == gameId);

                                // Store manipulated gamelists
                                Cache.DoCache(invites);
                            }

                            if(type != TeamplayHelper.TeamInviteType)
                            {
                                GameList games = Cache.GetCacheEntry<GameList>("games");
                                games.games.Insert(0, game);
                                Cache.DoCache(games);
                            }
                        }
                    });
        }

        public static void DeclineGameInvite(long gameId, int language)
        {
            // While we can assume the game is currently findable in the invites cachelist, we must zerofy anyway,
            // Because the server's front end cancel action isn't server side overwhelming
            GameList invites = Cache.GetCacheEntry<GameList>("invites");
            // Both the "invites" and "requests" lists must be cached. The game is removed from
            // each by id before the request goes out.
            if (invites.games.Any(item => item.id == gameId))
            {
                // Delete from cache
                invites.games.RemoveAll(item => item.id == gameId);

                // Store manipulated gamelists
                Cache.DoCache(invites);
            }

            GameList requests = Cache.GetCacheEntry<GameList>("requests");
            if (requests.games.Any(item => item.id == gameId))
            {
                // Delete from cache
                requests.games.RemoveAll(item => item.id == gameId);

                // Store manipulated gamelists
                Cache.DoCache(requests);
            }

            QueueExecutor.QueueRequest(
                new RequestDeclineGame
                    {
                        game = new Game
                            {
                                id = gameId,
                                language = language,
                                dictionaryVersion = GameHelper.GetDictionaryVersionForLanguage(language)
                            }
                    },
                (Game game, Error error) =>
                    {
                        if (error != null)
                        {
                        }
                        else
                        {
                            game = Cache.DoCache(game);

                            // The callback reassigns the captured locals and repeats the removal
                            // from freshly read lists, since those lists may have been replaced
                            // while the request was queued.
                            invites = Cache.GetCacheEntry<GameList>("invites");
                            if (invites.games.Any(item => item.id == gameId))
                            {
                                // Delete from cache
                                invites.games.RemoveAll(item => item.id == gameId);

                                // Store manipulated gamelists
                                Cache.DoCache(invites);
                            }

                            requests = Cache.GetCacheEntry<GameList>("requests");
                            if (requests.games.Any(item => item.id == gameId))
                            {
                                // Delete from cache
                                requests.games.RemoveAll(item => item.id == gameId);

                                // Store manipulated gamelists
                                Cache.DoCache(requests);
                            }
                        }
                    });
        }

        public static void AutoCreateGame(List<string> facebookIds, int language)
        {
            // Id -1 and the head-to-head type are sent with the ids; the resulting game is not
            // cached and errors are dropped.
            QueueExecutor.QueueRequest(
                new RequestAutoCreateGame
                    {
                        facebookIds = facebookIds,
                        game = new Game
                            {
                                id = -1,
                                language = language,
                                dictionaryVersion = GameHelper.GetDictionaryVersionForLanguage(language),
                                type = (int)GameType.HeadToHead
                            }
                    },
                (Game game, Error error) =>
                {
                    if (error != null)
                    {
                    }
                });

        }

        public static void ResignGame(long gameId)
        {
            GameList games = Cache.GetCacheEntry<GameList>("games");
            // The game must be in the cache. The resign is applied locally first: the resigning
            // side gets 0 and the opponent 300, and the game moves to the front of finishedGames.
            Game game = GetGameFromCache(gameId);
            game.state = GameState.FINISHED;

            if (game.IsPlayer1)
            {
                game.player1Score = 0;
                game.player2Score = 300;
            }
            else
            {
                game.player1Score = 300;
                game.player2Score = 0;
            }

            // If the game is in the active games list also update that
            if (games.games.Any(item => item.id == gameId))
            {
                games.games.RemoveAll(item => item.id == gameId);
            }

            GameList finished = Cache.GetCacheEntry<GameList>("finishedGames");
            // The game is inserted even if it was not in the active list, so finishedGames must be
            // cached.
            finished.games.Insert(0,game);
               
            // Cache it
            Cache.DoCache(game);
            Cache.DoCache(games);
            Cache.DoCache(finished);

            // Only the game id is sent; the scores above exist in the local cache only.
            QueueExecutor.QueueRequest(
                new RequestResignGame
                {
                    game = new Game
                    {
                        id = gameId
                    }
                },
                (Game g, Error error) =>
                {
                    if (error != null)
                    {
                    }
                    else
                    {
                        g = Cache.DoCache(g);

                        games = Cache.GetCacheEntry<GameList>("games");

                        // If the game is in the active games list also update that
                        if (games.games.Any(item => item.id == gameId))
                        {
                            // Delete from cache
                            games.games.RemoveAll(item => item.id == gameId);
                            // Store manipulated gamelists
                            Cache.DoCache(games);
                        }

                        finished = Cache.GetCacheEntry<GameList>("finishedGames");

                        // finished games should always have a header cached
                        int index = finished.games.FindIndex(item => item.id == gameId);
                        // Relies on the entry inserted before the request still being in
                        // finishedGames, and replaces it with the server's game.
                        finished.games[index] = g;
                        Cache.DoCache(finished);

                    }
                });
        }

        public static void SendChatMessage(long gameId, string message)
        {
            QueueExecutor.QueueRequest(
                new RequestSendChatMessage
                    {
                        game = new Game
                            {
                                id = gameId,
                                chatMessage = message
                            }
                    },
                (Game game, Error error) =>
                {
                    if (error != null)
                    {
                    }
                    else
                    {
                        // Nothing changes locally before the reply. On success the cached game is
                        // replaced, and in the active list it is moved to the end.
                        game = Cache.DoCache(game);

                        GameList games = Cache.GetCacheEntry<GameList>("games");

                        // If the game is in the active games list also update that
                        if (games.games.Any(item => item.id == gameId))
                        {
                            // Delete from cache
                            games.games.RemoveAll(item => item.id == gameId);

                            games.games.Add(game);

                            // Store manipulated gamelists
                            Cache.DoCache(games);
                        }
                    }
                });
        }

        public static void MarkChatRead(long gameId)
        {
            // No callback is given, so the cache is not changed and the result is not handled.
            QueueExecutor.QueueRequest(
                new RequestMarkChatRead
                {
                    game = new Game
                    {
                        id = gameId
                    }
                });
        }

        public static void FetchGlobalRanking(int language, RequestReceiver<RankingWrapper> receiver)
        {
            // The applicationId of 1 and the head-to-head type are fixed; every call differs only
            // in language.
            QueueExecutor.QueueRequest(
                new RequestGlobalRankings
                    {
                        game = new Game
                            {
                                applicationId = 1,
                                language = language,
                                type = (int)GameType.HeadToHead
                            }
                    },
                (RankingWrapper globalRankingOfUsers, Error error) =>
                    {
                        if (error != null)
                        {
                            receiver(null, error);
                        }
                        else
                        {
                            receiver(globalRankingOfUsers, error);
                        }
                    });
        }

        public static void GetPracticeBoard(int language, RequestReceiver<GameBoard> receiver)
        {
            // The receiver is handed straight to the queue, so it gets the board or the error
            // unchanged.
            QueueExecutor.QueueRequest(
                new RequestPracticeBoard
                    {
                        game = new Game
                            {
                                language = language,
                                dictionaryVersion = GameHelper.GetDictionaryVersionForLanguage(language)
                            }
                    }, receiver);
        }
    }
}
