/*
 * Declares an empty recruit panel behaviour with no fields or logic.
 */
using UnityEngine;

public class IcRecruitUI : MonoBehaviour
{

}
