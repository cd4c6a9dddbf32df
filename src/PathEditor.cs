using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path that enemies walk, its points in walking order.
/// </summary>
public class PathEditor : MonoBehaviour
{
    public List<Transform> pathPoints;
}
