/*
 * Static helpers that answer team-play questions about the local player from shared state in
 * UserMethods.Player and TeamplayMethods (team, teamGame, archivedLeague). The membership checks
 * build on each other: IsInTeam needs a positive teamId on the player, IsTeamFetched also needs
 * the loaded team, and the captain and member lookups require IsTeamFetched. The reward helpers
 * read the archived league, and ClaimReward clears it locally, which also moves
 * GetTeamplayCellState off the claim-reward cell. Other helpers pick members, copy league stats
 * between team objects, count unread chat and map divisions to localized names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Spitfire
{
    /// <summary>
    /// Mainly used to convert server values (e.g. reward values)
    /// to sensible client values. 
    /// </summary>
    /// <remarks> SD-1367 </remarks>
    public class TeamplayHelper 
    {
    
        
        /// <summary>
        /// IsTeamFull compares against its own literal 6, not this field, so changing one does not
        /// change the other.
        /// </summary>
        public static int MaxMemberCount = 6;
        public static int MinTeamNameLength = 3;
        public static int TeamInviteType = 3;
        /// <summary>
        /// Order matters: a pending reward wins over everything. An active game is only checked
        /// once the player is in a team; otherwise the cell is has-team or no-team.
        /// </summary>
        public static MainTableViewContoller.CellKind GetTeamplayCellState()
        {
            if (CanClaimReward())
            {
                return MainTableViewContoller.CellKind.TeamPlayClaimReward;
            }

            if (IsInTeam())
            {
                if (HasActiveTeamGame())
                {
                    return MainTableViewContoller.CellKind.TeamPlayActiveGame;
                }
                return MainTableViewContoller.CellKind.TeamPlayHasTeam;
            }
            return MainTableViewContoller.CellKind.TeamPlayNoTeam;
        }

        public static bool IsTeamPlayEnabled()
        {
            bool teamPlay = false;
            // A missing or unparseable setting leaves false. The environment flag can still enable
            // team play on its own.
            bool.TryParse( CommonMethods.GetSettingProperty( "unityTeamPlayEnabled" ), out teamPlay );
            return teamPlay || Ruzzle.Environment.Instance.teamPlayEnabled;
        }
        
        public static bool IsTeamPlayUnlocked()
        {
            // Example: at level 10, with the feature unlocking at level 8, team play is unlocked;
            // at level 7 it is not.
            return UserMethods.GetCurrentLevelNumber() >= GameConfigurationMethods.GetLevelForFeature( GameFeature.TeamPlay );
        }

        public static bool IsTeamPlayEnabledAndUnlocked()
        {
            return IsTeamPlayEnabled() && IsTeamPlayUnlocked();
        }

        public static bool IsInTeam()
        {
            // user of type team
            if ( UserMethods.Player != null &&
                UserMethods.Player.teamDetails != null && 
                UserMethods.Player.teamDetails.teamId > 0)
            {
                return true;
            }
            return false;
        }

        // Is the local team of the player available?
        public static bool IsTeamFetched()
        {
            // Being in a team is not enough; the team object itself must have been loaded into
            // TeamplayMethods.team.
            if ( IsInTeam() &&
                TeamplayMethods.team != null )
            {
                return true;
            }
            return false;
        }

        public static bool IsTeamCaptain()
        {
            // Compares the loaded team's captainId with the player's userId.
            if ( IsTeamFetched() &&
                TeamplayMethods.team.captainId == UserMethods.Player.userId )
            {
                return true;
            }
            return false;
        }

        // Gets the first team member who is not the player
        // hack to show the opponent in chat. BAD
        public static TeamMember GetFirstOtherMember()
        {
            // Returns the first member in list order who is not the player. Returns null if the
            // team is not fetched or the player is alone.
            if ( IsTeamFetched() )
            {
                foreach ( TeamMember member in TeamplayMethods.team.members )
                {
                    if ( member.user.userId != UserMethods.Player.userId )
                    {
                        return member;
                    }
                }
            }
            return null;
        }

        public static TeamMember GetPlayerTeamMember()
        {
            // Searches the loaded team for the player's own member entry.
            if ( IsTeamFetched() )
            {
                foreach ( TeamMember member in TeamplayMethods.team.members )
                {
                    if ( member.user.userId == UserMethods.Player.userId )
                    {
                        return member;
                    }
                }
            }
            // Returns a placeholder member with an empty user and stats instead of null, so
            // callers can read user and stats directly.
            return new TeamMember(){ user = new RuzzleUser(), stats = new LeagueStats() };
        }

        // when the team is not the local team its to be used, e.g. 
        // archived not player own
        public static TeamMember GetPlayerTeamMemberFromTeam( Team team )
        {
            // Works on any team passed in, which must be non-null and have a members list. It
            // falls back to the same placeholder as GetPlayerTeamMember.
            foreach ( TeamMember member in team.members )
            {
                if ( member.user.userId == UserMethods.Player.userId )
                {
                    return member;
                }
            }

            return new TeamMember(){ user = new RuzzleUser(), stats = new LeagueStats() };
        }

        /// <summary>
        /// Same search as GetPlayerTeamMemberFromTeam, but it answers only whether the player was
        /// found.
        /// </summary>
        public static bool IsPlayerTeamMemberFromTeam  ( Team team )
        {
            foreach ( TeamMember member in team.members )
            {
                if ( member.user.userId == UserMethods.Player.userId )
                {
                    return true;
                }
            }
            return false;
        }

        public static List<TeamMember> GetAllOtherMembers()
        {
            var memberlist = new List<TeamMember>();
            if ( IsTeamFetched() )
            {
                foreach ( TeamMember member in TeamplayMethods.team.members )
                {
                    if ( member.user.userId != UserMethods.Player.userId )
                    {
                        memberlist.Add( member );
                    }
                }
            }
            return memberlist;
        }

        public static bool HasActiveTeamGame()
        {
            // Only checks that a team game is loaded; it does not check team membership.
            return TeamplayMethods.teamGame != null;
        }

        /// <summary>
        /// Gets the list of all the other team members lists in a form useful for adding a team boosters data
        /// </summary>
        /// <returns>The members for booster.</returns>
        public static List<TeamMember> GetMembersForBooster()
        {
            // Copies the members, removes the player's first matching entry, and then drops random
            // entries until at most 4 remain.
            var members = new List<TeamMember>();
            if ( IsTeamFetched() )
            {
                members.AddRange( TeamplayMethods.team.members );
                foreach ( TeamMember member in TeamplayMethods.team.members )
                {
                    if ( member.user.userId == UserMethods.Player.userId )
                    {
                        members.Remove( member );
                        break;
                    }
                }

                while ( members.Count > 4 )
                {
                    // Unity's integer Random.Range excludes its maximum, so the last entry in the
                    // list is never the one removed. Example: 5 others means one is removed from
                    // indices 0 to 3.
                    members.RemoveAt( UnityEngine.Random.Range( 0, members.Count - 1 ) );
                }
            }
            return members;
        }


        public static void AddPlayerToTeamGame( TeamGame game )
        {
            // Copies selected fields of the logged-in player into a new RuzzleUser and sets it as
            // player1User of the game.
            RuzzleUser player = new RuzzleUser
            {
                userId          = UserMethods.Player.userId,
                username        = UserMethods.Player.username,
                avatarId        = UserMethods.Player.avatarId,
                useFacebookImage = UserMethods.Player.useFacebookImage,
                userProgress    = UserMethods.Player.userProgress,
                teamDetails     = UserMethods.Player.teamDetails,
            };
            
            game.player1User = player;
        }
        
        public static void ApplyStatsFromTeamToTeam( Team targetTeam, Team sourceTeam )
        {
            // LeagueStats is a class, so the target's team and member stats end up referring to
            // the source's objects. Target members with no match in the source keep their stats.
            targetTeam.stats = sourceTeam.stats;
            foreach ( TeamMember sourceMember in sourceTeam.members )
            {
                foreach ( TeamMember targetMember in targetTeam.members )
                {
                    if ( sourceMember.user.userId == targetMember.user.userId )
                    {
                        targetMember.stats = sourceMember.stats;
                        break;
                    }
                }
            }
        }

        public static int GetNumberOfUnreadChatMessages( GameChatConversation chatConversation )
        {
            // A null conversation counts as 0 unread.
            if ( chatConversation == null )
            {
                return 0;
            }

            var count = 0;
            long timestamp = 0;
            var val = PlayerPrefs.GetString( "TeamChat" );
            // The last-read time is stored as a string under "TeamChat". If it is missing or
            // unparseable, the time is 0 and every message from others counts.
            long.TryParse( val, out timestamp );

            foreach ( GameChatMessage message in chatConversation.messages )
            {
                // Counts only messages newer than the stored time and not sent by the player. With
                // no logged-in player, nothing is counted.
                if ( timestamp < message.timeSent && UserMethods.Player != null && message.sender != UserMethods.Player.userId )
                {
                    count++;
                }
            }

            return count;
        }
        
        public static Team GetMyTeamFromList( List<Team> teams )
        {
            // Matches on the player's teamDetails.teamId. Returns null when the player is in no
            // team or the team is not in the list.
            if ( TeamplayHelper.IsInTeam() )
            {
                   foreach ( Team team in teams )
                    {
                        if ( team.teamId == UserMethods.Player.teamDetails.teamId ) 
                        {
                            return( team );
                        }
                    }
            }
            return null;
        }
        
        public static bool IsTeamFull( Team team )
        {
            return team.members.Count >= 6;
        }


        #region REWARDS
         
        public static bool CanClaimReward()
        {
            // Any archived league left in TeamplayMethods counts as a claimable reward.
            return TeamplayMethods.archivedLeague != null;
        }

        public static int GetRewardAmount()
        {
            // Returns 0 when there is no archived league, the player's team is not in it, or the
            // player's entry has no reward; otherwise the amount is converted with an int cast.
            if ( TeamplayMethods.archivedLeague != null )
            {
                Team team = GetMyTeamFromList( TeamplayMethods.archivedLeague.teams );
                if ( team != null )
                {
                    TeamMember teamMember = GetPlayerTeamMemberFromTeam( team );
                    if ( teamMember != null && teamMember.reward != null )
                    {
                        return (int) teamMember.reward.amount;
                    }
                }
            }
            return 0;
        }

        
        public static void ClaimReward()
        {
            // Clears only local state and sends no request; afterwards CanClaimReward is false and
            // GetRewardAmount returns 0.
            TeamplayMethods.archivedLeague = null;
        }

        #endregion REWARDS

        #region LEAGUE

        public static string GetDivisionName( int division )
        {
            // Divisions 1 to 4 each map to their own key. Any other value falls back to the name
            // of division 1.
            switch (division)
            {
            case 1:
                return LocalizationManager.Localize("TEAM_LEAGUE_NAME_1");
            case 2:
                return LocalizationManager.Localize("TEAM_LEAGUE_NAME_2");
            case 3:
                return LocalizationManager.Localize("TEAM_LEAGUE_NAME_3");
            case 4:
                return LocalizationManager.Localize("TEAM_LEAGUE_NAME_4");
            default:
                return LocalizationManager.Localize("TEAM_LEAGUE_NAME_1");
            }
        }

        #endregion LEAGUE
    }
}
