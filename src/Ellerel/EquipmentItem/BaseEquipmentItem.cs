/*
 * Base class for equipment items. Inital dresses the player according to the item's Customization
 * string. Subclasses call it first and then set their own player-controller fields or subscribe to
 * events, which their Destroy override removes. None of the four prefixes checked is a prefix of
 * another, so at most one branch runs. "pim_" puts a texture on the player mesh's material,
 * "eyes_" and "hat_" attach one prefab copy under the Head bone, and "glove_" attaches one copy to
 * each hand, with the right-hand copy mirrored.
 */
using UnityEngine;

namespace Ellerel.EquipmentItem
{
    namespace CustomStructure
    {
        public class BaseEquipmentItem
        {
            public float PlusMaxHP;
			/// <summary>
			/// Zero unless a subclass constructor sets it, as FasterTIAItem does with -0.3.
			/// </summary>
			public float ExtendTIADurationRatio;

            public virtual void Inital(ItemData itemData)
            {
            	if( itemData.Customization.StartsWith( "pim_" ) )
            	{
	            	Texture2D jacketTexture = ItemDataMgr.Instance.GetJacketTexture( itemData.Customization );
		            if( jacketTexture != null )
		            {
			            GameObject meshes = PlayerCtrlPhase4.Instance.gameObject.transform.Find( "PlayerGraphics/Meshes/Default/Pim_Mesh" ).gameObject;
			            // Renderer.material gives this renderer its own material instance, so the
			            // texture change leaves the shared asset untouched.
			            Material pimMaterial = meshes.GetComponent<SkinnedMeshRenderer>().material;
			            pimMaterial.SetTexture( "_DiffuseTexture", jacketTexture );
		            }
            	}
            	
            	if( itemData.Customization.StartsWith( "eyes_" ) ||
            	    itemData.Customization.StartsWith( "hat_" ) )
            	{
            		GameObject itemPrefab = ItemDataMgr.Instance.GetItemPrefab( itemData.Customization );
		            if( itemPrefab != null )
		            {
			            GameObject itemObj = Object.Instantiate( itemPrefab );
			            itemObj.transform.SetParent( PlayerCtrlPhase4.Instance.GetComponentInChildren<RigDictionary>().FindRigTransformByName( "Head" ));
			            // SetParent keeps the world pose by default, so local position and
			            // rotation are reset afterwards to snap the object onto the bone.
			            itemObj.transform.localPosition = Vector3.zero;
			            itemObj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			            
			            // Every object in the new copy that carries a Cloth also receives a
			            // ClothFix component.
			            Cloth[] clothArr = itemObj.GetComponentsInChildren<Cloth>();
			            for( int i = 0; i < clothArr.Length; ++i )
			            {
							CheckClothComponent( clothArr[i].gameObject );
			            }
		            }
            	}
            	
	            if( itemData.Customization.StartsWith( "glove_" ) )
	            {
		            GameObject itemPrefab = ItemDataMgr.Instance.GetItemPrefab( itemData.Customization );
		            if( itemPrefab != null )
		            {
			            GameObject itemObj = Object.Instantiate( itemPrefab );
			            itemObj.transform.SetParent( PlayerCtrlPhase4.Instance.GetComponentInChildren<RigDictionary>().FindRigTransformByName( "LeftHand" ));
			            itemObj.transform.localPosition = Vector3.zero;
			            itemObj.transform.localRotation = Quaternion.Euler( Vector3.zero );

			            Cloth[] clothArr = itemObj.GetComponentsInChildren<Cloth>();
			            for( int i = 0; i < clothArr.Length; ++i )
			            {
				            CheckClothComponent( clothArr[i].gameObject );
			            }
			            
				        // For these glove IDs the left-hand copy is still created but deactivated,
				        // leaving only the right-hand copy visible.
				        if( itemData.ItemID == "GLOVE_007" ||
					        itemData.ItemID == "GLOVE_010" ||		//	Alien Glove
					        itemData.ItemID == "GLOVE_012" ||		//	2 Mini-booster glove
					        itemData.ItemID == "GLOVE_013" ||		//	2 paw glove
					        itemData.ItemID == "GLOVE_023" )		//	lego boxing glove
				        {
					        itemObj.SetActive( false );
				        }

			            GameObject itemObjR = Object.Instantiate( itemPrefab );
			            itemObjR.transform.SetParent( PlayerCtrlPhase4.Instance.GetComponentInChildren<RigDictionary>().FindRigTransformByName( "RightHand" ));
			            itemObjR.transform.localPosition = Vector3.zero;
			            // The right-hand copy is rotated 180 degrees about Y and Z and scaled -1
			            // on X, which mirrors the left-hand placement.
			            itemObjR.transform.localRotation = Quaternion.Euler( new Vector3( 0.0F, 180.0F, 180.0F ));
			            itemObjR.transform.localScale = new Vector3( -1.0F , 1.0F, 1.0F );
			            
			            Cloth[] clothArrR = itemObjR.GetComponentsInChildren<Cloth>();
			            for( int i = 0; i < clothArrR.Length; ++i )
			            {
				            CheckClothComponent( clothArrR[i].gameObject );
			            }
		            }
	            }
            }
            
            void CheckClothComponent(GameObject obj)
            {
	            Cloth cloth = obj.GetComponent<Cloth>();
	            if( cloth != null )
	            {
		            obj.AddComponent<ClothFix>();
	            }
            }

            public virtual void Destroy()
            {
            }
        }
    }
}
