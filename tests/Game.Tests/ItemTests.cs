/*
 * Unit tests for the item container and item data, run without a server: objects are built by
 * hand, appended to small bags, removed and counted, and equipment parts are checked for
 * strengthening.
 */
using Xunit;

public class ItemTests
{
    /// <summary>
    /// Wraps a fresh CIsItem in a bag object and puts num into EDA_PreUse, which Count sums for a
    /// stack such as potions (5 potions count 5).
    /// </summary>
    private static CIsObject MakeObject(long oid, EIsType type, short itemId, int num)
    {
        CIsObject obj = new CIsObject();
        obj.m_oId = oid;
        obj.m_pItem = new CIsItem();
        obj.m_pItem.m_iItemID = itemId;
        obj.m_pItem.m_eType = type;
        obj.m_oData.SetAttr(EDataAttr.EDA_PreUse, num);
        return obj;
    }

    [Fact]
    public void BagPlacesItemsInFreeSlotsAndCountsStacksButNotEquipment()
    {
        // A 2x2 grid holds half of its cells: 2 items.
        CIsContainer bag = new CIsContainer(2, 2, null);
        CIsObject potions = MakeObject(1, EIsType.EIS_Potion, 100, 5);
        CIsObject sword = MakeObject(2, EIsType.EIS_Weapon, 200, 900);

        Assert.True(bag.Append(potions));
        Assert.True(bag.Append(sword));

        Assert.Same(potions, bag.GetItem(0));
        Assert.Same(sword, bag.GetItem(1));
        Assert.Equal(5, bag.Count(100));
        // Equipment counts one per piece, whatever its durability.
        Assert.Equal(1, bag.Count(200));
    }

    [Fact]
    public void RemovedItemFreesItsSlotForTheNextItem()
    {
        // As a sold item's removal from the server, then a new item.
        CIsContainer bag = new CIsContainer(2, 2, null);
        Assert.True(bag.Append(MakeObject(1, EIsType.EIS_Potion, 100, 1)));
        // RemoveItem takes the object id (1), not a slot index.
        bag.RemoveItem(1);
        CIsObject next = MakeObject(2, EIsType.EIS_Potion, 101, 1);
        Assert.True(bag.Append(next));

        Assert.Same(next, bag.GetItem(0));
    }

    [Fact]
    public void FullBagAndRepeatedObjectAreRefused()
    {
        CIsContainer bag = new CIsContainer(2, 2, null);
        Assert.True(bag.Append(MakeObject(1, EIsType.EIS_Potion, 100, 1)));
        // The same object id 1 again is refused even though a cell is still free.
        Assert.False(bag.Append(MakeObject(1, EIsType.EIS_Potion, 100, 1)));
        Assert.True(bag.Append(MakeObject(2, EIsType.EIS_Potion, 101, 1)));

        // The grid is full at 2 items, so even a count of one more is refused.
        Assert.False(bag.TryAppendCount(1));
        Assert.Equal(2, bag.GetItemCount());
    }

    [Fact]
    public void OnlyAnItemWithAnEquipmentPartCanBeStrengthened()
    {
        CIsItem potion = MakeObject(1, EIsType.EIS_Potion, 100, 1).m_pItem;
        CIsItem sword = MakeObject(2, EIsType.EIS_Weapon, 200, 900).m_pItem;
        // Each item's part is counted before TryEquip is asked, and only the weapon yields true.
        potion.CountPart();
        sword.CountPart();

        Assert.False(potion.TryEquip());
        Assert.True(sword.TryEquip());
    }
}
