/*
 * Plain holder for one stage entry's UI objects and GameStage data, with three citizen and three
 * star slots.
 */
using UnityEngine;

public class UIStageObj
{
    public GameObject btn_Stage;
    public GameObject btn_BonusStage;
    public GameObject btn_BonusStage_SeedObj;
    public GameObject btn_BonusStage_LockObj;
    public GameStage data;
    public GameObject[] arrCitizen = new GameObject[3];
    public GameObject[] arrStar = new GameObject[3];
}
