// Stand-in game server (not the real one): the servants, the formation, the arena, the tower and the other fights between players.
namespace GameServer
{
    public static class HeroesPart
    {
        public static void Register(Parts parts)
        {
        }
    }
}
