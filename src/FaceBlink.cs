/*
 * Cycles an Image through LstFacePicture, rescheduling SetNextPic with SetDelayCall after each
 * change until OnDisable cancels it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FaceBlink : MonoBehaviour
{
    public List<Sprite> LstFacePicture;
    public List<float> LstDelayTime;
    Image FaceImage;
    int PicIdx;
    int DelayTimeIdx;

    void Start()
    {

    }

    protected virtual void OnEnable()
    {
        FaceImage = GetComponent<Image>();
        SetNextPic();
    }

    protected virtual void OnDisable()
    {
        this.RemoveDelayCall(SetNextPic);
    }

    void SetNextPic()
    {
        FaceImage.sprite = LstFacePicture[PicIdx];
        PicIdx++;
        PicIdx = (PicIdx >= LstFacePicture.Count) ? 0 : PicIdx;
        // The delay index moves before it is used, so with two delays the first picture waits
        // LstDelayTime[1].
        DelayTimeIdx++;
        DelayTimeIdx = (DelayTimeIdx >= LstDelayTime.Count) ? 0 : DelayTimeIdx;

        this.SetDelayCall(LstDelayTime[DelayTimeIdx], SetNextPic);
    }

    void Update()
    {

    }
}
