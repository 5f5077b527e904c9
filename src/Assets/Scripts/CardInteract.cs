/*
 * Drives one card each frame: a killed card sinks out of place, while a live card raycasts left
 * clicks onto itself and animates a flip. A click fires clickedCard and plays the turn-over sound.
 * Other scripts start a flip by setting flippingDir and flipTime. Update then steps flipTime
 * toward 1 or 0 and maps it through animCurve to a Y rotation. KillCard switches the card to the
 * sinking path for good.
 */
using UnityEngine;
using UnityEngine.Events;

public class CardInteract : MonoBehaviour
{
    public UnityEvent clickedCard;

    public float flipTime = 1.0f;
    /// <summary>
    /// Negative drives flipTime up to 1 and positive drives it down to 0, both at twice real time,
    /// so a full flip takes half a second; zero leaves the rotation alone.
    /// </summary>
    public int flippingDir = 0;
    public AnimationCurve animCurve;
    public AnimationCurve deadAnimCurve;

    private Vector3 initalAngle;
    private Vector3 initalPos;

    private float deadTime = 0.0f;
    public bool isDead = false;

    // Start is called before the first frame update
    void Start()
    {
        initalAngle = this.transform.localEulerAngles;
        initalPos = this.transform.localPosition;
    }

    public void KillCard()
    {
        isDead = true;
        deadTime = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if(isDead)
        {
            deadTime += Time.deltaTime;
            deadTime = Mathf.Clamp(deadTime, 0.0f, 3.0f);

            // Nothing moves for two seconds after KillCard. Over the next second the card sinks
            // three units along its up axis as deadAnimCurve runs from 0 to 1. The clamp at 3 then
            // holds the final position.
            if(deadTime >= 2.0f)
            {
                this.transform.localPosition = Vector3.Lerp(initalPos, initalPos - this.transform.up * 3.0f, deadAnimCurve.Evaluate(deadTime - 2.0f));
            }
        }
        else 
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, 100))
            {
                if (hit.transform.gameObject == this.gameObject)
                {
                    clickedCard.Invoke();
                    AudioController.Instance().PlaySound(AudioController.SoundNames.TURN_OVER);
                }
            }

            if (flippingDir != 0)
            {
                if (flippingDir < 0)
                {
                    flipTime += Time.deltaTime * 2.0f;

                    if (flipTime >= 1.0f)
                    {
                        flippingDir = 0;
                    }
                }
                else
                {
                    flipTime -= Time.deltaTime * 2.0f;

                    if (flipTime <= 0.0f)
                    {
                        flippingDir = 0;
                    }
                }

                flipTime = Mathf.Clamp(flipTime, -1.0f, 1.0f);

                this.transform.localEulerAngles = new Vector3(initalAngle.x,
                    animCurve.Evaluate(flipTime) * 180.0f, initalAngle.z);
            }
        }
    }
}
