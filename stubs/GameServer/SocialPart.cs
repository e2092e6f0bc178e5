// Stand-in game server (not the real one): friends, chat, guild, team, ranking and looking at a player, on the login connection.
namespace GameServer
{
    public static class SocialPart
    {
        public static void Register(Parts parts)
        {
        }
    }
}
