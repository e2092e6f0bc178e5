// Stand-in game server (not the real one): dungeons: entering, fighting, the end, sweeping, revival.
namespace GameServer
{
    public static class FightsPart
    {
        public static void Register(Parts parts)
        {
        }
    }
}
