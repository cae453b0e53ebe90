/*
 * Scrolls the assigned material's main texture by copying this transform's local X and Y into its
 * offset every frame.
 */
using UnityEngine;

public class MaterialAnimation : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.Material animatedMaterial;

    // Update is called once per frame
    private void Update()
    {
        animatedMaterial.mainTextureOffset = new Vector2(
            this.transform.localPosition.x,
            this.transform.localPosition.y
            );
    }
}
