/*
 * Mirrors a SkinnedMeshRenderer's bone array into an inspectable field, in edit mode too, and
 * offers context-menu actions that edit it. Each action first strips the eye joints. It then adds
 * them back from fixed child paths under the root bone, either at the end of the array or right
 * after LeftEar_Joint2. The result is written to both the renderer and the field. Order matters
 * because the mesh's bone weights index into this array.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SkinnedMeshBonesInspector : MonoBehaviour
{
    [ContextMenuItem("Debug_ChangeBoneForStage1", "Debug_ChangeBoneForStage1")] [ContextMenuItem(
         "Debug_ChangeBoneForStage2Up", "Debug_ChangeBoneForStage2Up")]
    public Transform[] bones;

    private SkinnedMeshRenderer _smr;

    /// <summary>
    /// Refreshes the mirror on enable; without a renderer the field becomes an empty array.
    /// </summary>
    void OnEnable()
    {
        _smr = GetComponent<SkinnedMeshRenderer>();
        if (_smr != null)
            bones = _smr.bones;
        else
            bones = new Transform[0];
    }
    public void Debug_ChangeBoneForStage1()
    {
        Debug_RemoveEyesFromBones();

        IList<Transform> bonesList = bones.ToList();

        Transform L_eye_Joint =
            _smr.rootBone.Find(
                "spine1_loResSpine1/spine1_loResSpine2/spine1_loResSpine3/head1_neck/head1/Eye_R_joint");
        // The right eye is appended before the left, so the two take the last two indices in that
        // order.
        bonesList.Add(L_eye_Joint);
        L_eye_Joint =
            _smr.rootBone.Find(
                "spine1_loResSpine1/spine1_loResSpine2/spine1_loResSpine3/head1_neck/head1/Eye_L_joint");
        bonesList.Add(L_eye_Joint);

        _smr.bones = bonesList.ToArray();
        bones = _smr.bones;

    }


    public void Debug_ChangeBoneForStage2Up()
    {
        Debug_RemoveEyesFromBones();

        Transform LeftEar_Joint2 = null;
        IList<Transform> bonesList = bones.ToList();
        foreach (Transform bone in bonesList)
        {
            if (bone.name == "LeftEar_Joint2")
            {
                LeftEar_Joint2 = bone;
                break;
            }
        }

        // If no bone is named LeftEar_Joint2 and the list has no null entry, IndexOf returns -1
        // and the left eye is inserted at the front.
        int index = bonesList.IndexOf(LeftEar_Joint2);
        Transform L_eye_Joint =
            _smr.rootBone.Find(
                "spine1_loResSpine1/spine1_loResSpine2/spine1_loResSpine3/head1_neck/head1/Eye_L_joint");
        bonesList.Insert(index + 1, L_eye_Joint);

        // The right eye goes directly after the left eye, so the pair sits left then right after
        // the ear joint.
        index = bonesList.IndexOf(L_eye_Joint);
        L_eye_Joint =
            _smr.rootBone.Find(
                "spine1_loResSpine1/spine1_loResSpine2/spine1_loResSpine3/head1_neck/head1/Eye_R_joint");
        bonesList.Insert(index + 1, L_eye_Joint);


        _smr.bones = bonesList.ToArray();
        bones = _smr.bones;
    }
    /// <summary>
    /// Matches are collected first and removed afterwards, because removing items from a List while
    /// enumerating it throws.
    /// </summary>
    void Debug_RemoveEyesFromBones()
    {
        IList<Transform> remvoeList = new List<Transform>();
        IList<Transform> bonesList = bones.ToList();
        foreach (Transform bone in bonesList)
        {
            if (bone.name == "Eye_L_joint" || bone.name == "Eye_R_joint")
            {
                remvoeList.Add(bone);
            }
        }

        foreach (Transform r in remvoeList)
        {
            bonesList.Remove(r);
        }

        _smr.bones = bonesList.ToArray();
        bones = _smr.bones;

    }
}
