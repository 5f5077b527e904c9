/*
 * Raycasts the mouse each frame; when a left click hits this object within 100 units, it fires
 * clickedCard and plays the turn-over sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericButton : MonoBehaviour
{
    public UnityEvent clickedCard;

    // Update is called once per frame
    void Update()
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
    }
}
