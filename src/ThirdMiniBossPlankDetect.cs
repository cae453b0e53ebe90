/*
 * Trigger detector: when an object named "Collider" enters and its parent has a BossFightCageCtrl
 * whose type is not EMPTY, it clears PrototypePhase4Manager's BreakAllWoodPlanks flag. Start and
 * Update are empty.
 */
using UnityEngine;

public class ThirdMiniBossPlankDetect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject.name == "Collider")
        {
            if (obj.transform.parent.GetComponent<BossFightCageCtrl>() != null)
            {
                BossFightCageCtrl c = obj.transform.parent.GetComponent<BossFightCageCtrl>();
                if (c.Type != Ellerel.Character.CustomStructure.eBossFightCage.EMPTY)
                    PrototypePhase4Manager.Instance.BreakAllWoodPlanks = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
