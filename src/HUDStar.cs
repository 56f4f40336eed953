using UnityEngine;

/// <summary>
/// One star of HUDStarsPlaque; the plaque shows an earned star by activating its object.
/// </summary>
public class HUDStar : MonoBehaviour
{
}
