/*
 * Recolours this hologram's own material instance, using one colour for both _MainColor and
 * _RimColor.
 */
using UnityEngine;

public class HologramTree : MonoBehaviour
{
    private Material mat;
    public Color canPlaceTree, cantPlaceTree;

    private void Start()
    {
        mat = GetComponent<Renderer>().material;
    }

    public void setMaterialColor(Color c)
    {
        mat.SetColor("_MainColor", c);
        mat.SetColor("_RimColor", c);
    }

}
