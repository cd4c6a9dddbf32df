/*
 * Marks an ability's UI image enabled or disabled by swapping its material's _HighTex between the
 * colour and grey textures; _MainTex stays grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityShaderManager : MonoBehaviour
{
    public Texture greyTexture;
    [SerializeField]
    private Texture colorTexture;
    [SerializeField]
    private Material matDef;
    Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
        // A per-image copy, so swapping textures on one button leaves other images sharing matDef
        // unchanged.
        image.material = Instantiate(matDef);
       
        image.material.SetTexture("_MainTex", greyTexture);
        image.material.SetTexture("_HighTex", colorTexture);
    }

    public void DisableAbility()
    {
        image.material.SetTexture("_HighTex", greyTexture);
    }

    public void EnableAbility()
    {
        image.material.SetTexture("_HighTex", colorTexture);
    }
}
