using UnityEngine;
using UnityEngine.UI;

public class AbilityShaderManager : MonoBehaviour
{
    public Texture greyTexture;
    [SerializeField]
    private Texture colorTexture;
    [SerializeField]
    private Material matDef;
    Image rnd;

    private void Awake()
    {
        rnd = GetComponent<Image>();
        // A material copy lets each icon swap textures without changing the shared matDef.
        rnd.material = Instantiate(matDef);
       
        rnd.material.SetTexture("_MainTex", greyTexture);
        rnd.material.SetTexture("_HighTex", colorTexture);
    }

    /// <summary>
    /// A disabled icon shows grey in both texture slots.
    /// </summary>
    public void DisableAbility()
    {
        rnd.material.SetTexture("_HighTex", greyTexture);
    }

    public void EnableAbility()
    {
        rnd.material.SetTexture("_HighTex", colorTexture);
    }
}
