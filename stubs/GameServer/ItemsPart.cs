// Stand-in game server (not the real one): the bag, equipment and its making, the shop, mail, charge and awards.
namespace GameServer
{
    public static class ItemsPart
    {
        public static void Register(Parts parts)
        {
        }
    }
}
