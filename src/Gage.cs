/*
 * Holds the gauge bar: other scripts add or subtract fill, and Damage copies that fill every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gage : MonoBehaviour
{
    public Image gage;
    public float Damage;

    private void Update()
    {
        Damage = gage.fillAmount;
    }
    public void Plus_Gage(float num)
    {
        gage.fillAmount += num;
    }
    public void Minus_Gage(float num)
    {
        gage.fillAmount -= num;
    }
}
