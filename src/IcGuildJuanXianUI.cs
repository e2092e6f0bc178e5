using UnityEngine;

public class IcGuildJuanXianUI : MonoBehaviour
{
}
