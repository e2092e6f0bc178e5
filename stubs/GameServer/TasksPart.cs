// Stand-in game server (not the real one): tasks, NPCs, scripts, guides, titles and achievements.
namespace GameServer
{
    public static class TasksPart
    {
        public static void Register(Parts parts)
        {
        }
    }
}
