using UnityEngine;

public class IcGuildYongBingUI : MonoBehaviour
{
}
