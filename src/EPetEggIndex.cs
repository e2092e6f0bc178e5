/// <summary>
/// Indexes two pet egg slots, 0 and 1; ePetEggIndexMax, 2, is their count.
/// </summary>
public enum EPetEggIndex
{
	ePetEggIndex_0 = 0,
	ePetEggIndex_1,
	ePetEggIndexMax,
}
