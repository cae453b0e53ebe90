/*
 * Drives up to twelve blend shapes on this object's skinned mesh from three locator transforms
 * every frame. Each locator owns a block of four consecutive indices (0–3, 4–7 and 8–11), filled
 * from its absolute local x, y and z position and then its local x rotation angle. A missing
 * locator leaves its block untouched. Indices at or beyond the mesh's blend shape count are
 * skipped, so meshes with fewer shapes only receive the weights they can hold.
 */
using UnityEngine;

public class BlendShapeAdapter : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private Transform blendShapeLocator;

    [SerializeField]
    private Transform blendShapeLocator1;

    [SerializeField]
    private Transform blendShapeLocator2;

    #endregion



    #region Member Variables

    private SkinnedMeshRenderer skinnedMeshRenderer;
    private int blendShapeCount;

    #endregion



    #region Unity Callback

    private void Start()
    {
        skinnedMeshRenderer = GetComponent<Renderer>() as SkinnedMeshRenderer;
        // The count is cached once here, and every guard in UpdateBlendShapes compares against
        // this cached value.
        blendShapeCount = skinnedMeshRenderer.sharedMesh.blendShapeCount;
    }

    private void Update()
    {
        UpdateBlendShapes();
    }

    #endregion



    #region Public Interface

    #endregion

    #region Member Methods

    private void UpdateBlendShapes()
    {

        // If Start found no skinned renderer, it throws before caching the count and leaves this
        // field null. This check then turns every frame into a no-op.
        if (skinnedMeshRenderer == null)
        {
            return;
        }

        #region BlendShapeLocator

        if (blendShapeLocator != null)
        {
            if (blendShapeCount > 0)
            {
                // Weights come straight from the locator's local position, so a locator at x = -40
                // gives weight 40 on shape 0.
                skinnedMeshRenderer.SetBlendShapeWeight(0, Mathf.Abs(blendShapeLocator.localPosition.x));
            }

            if (blendShapeCount > 1)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(1, Mathf.Abs(blendShapeLocator.localPosition.y));
            }

            if (blendShapeCount > 2)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(2, Mathf.Abs(blendShapeLocator.localPosition.z));
            }

            if (blendShapeCount > 3)
            {
                // Euler x is reported in the range 0–360, so a slight tilt below rest reads as
                // about 355. Values above 350 are zeroed so that such a tilt gives weight 0 rather
                // than a weight near 360. Angles from 0 to 350 pass through directly: 30 degrees
                // gives weight 30.
                float angleX = Mathf.Abs(blendShapeLocator.localRotation.eulerAngles.x);
                skinnedMeshRenderer.SetBlendShapeWeight(3, angleX > 350f ? 0f : angleX);
            }
        }

        #endregion

        #region BlendShapeLocator1

        if (blendShapeLocator1 != null)
        {
            if (blendShapeCount > 4)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(4, Mathf.Abs(blendShapeLocator1.localPosition.x));
            }

            if (blendShapeCount > 5)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(5, Mathf.Abs(blendShapeLocator1.localPosition.y));
            }

            if (blendShapeCount > 6)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(6, Mathf.Abs(blendShapeLocator1.localPosition.z));
            }

            if (blendShapeCount > 7)
            {
                float angleX = Mathf.Abs(blendShapeLocator1.localRotation.eulerAngles.x);
                skinnedMeshRenderer.SetBlendShapeWeight(7, angleX > 350f ? 0f : angleX);
            }
        }

        #endregion

        #region BlendShapeLocator2

        if (blendShapeLocator2 != null)
        {
            if (blendShapeCount > 8)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(8, Mathf.Abs(blendShapeLocator2.localPosition.x));
            }

            if (blendShapeCount > 9)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(9, Mathf.Abs(blendShapeLocator2.localPosition.y));
            }

            if (blendShapeCount > 10)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(10, Mathf.Abs(blendShapeLocator2.localPosition.z));
            }

            if (blendShapeCount > 11)
            {
                float angleX = Mathf.Abs(blendShapeLocator2.localRotation.eulerAngles.x);
                skinnedMeshRenderer.SetBlendShapeWeight(11, angleX > 350f ? 0f : angleX);
            }
        }

        #endregion
    }
    #endregion
}
