/*
 * After On_Shutter marks failure, grows the shutter fill at ten per second of game time, covering
 * it in about a tenth of a second, then activates the finish panel.
 */
using UnityEngine.UI;
using UnityEngine;

public class Shutter : MonoBehaviour
{
    public Image shutter;
    public GameObject Finished;
    public int num;
    public bool Fail;

    private void Update()
    {
        if (Fail)
        {
            shutter.fillAmount += Time.deltaTime * 10f;
            if(shutter.fillAmount >= 1f)
            {
                this.Finished.SetActive(true);
            }
        }
    }

    public void On_Shutter()
    {
        Fail = true;
    }
}
