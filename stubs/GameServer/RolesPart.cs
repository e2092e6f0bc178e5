// Stand-in game server (not the real one): the roles' own state beyond the login: save values, money, position, seeing each other.
namespace GameServer
{
    public static class RolesPart
    {
        public static void Register(Parts parts)
        {
        }
    }
}
