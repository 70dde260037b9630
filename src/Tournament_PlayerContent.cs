/*
 * Checks each physics step whether objA has reached objB's height, to the world y of objB plus
 * 0.4. When it has, the bottom panel is shown and the scroll content returns to the size captured
 * on enable. Otherwise the panel is hidden and the content is made 100 taller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tournament_PlayerContent : MonoBehaviour {

    [SerializeField]
    private Transform objA;

    [SerializeField]
    private Transform objB;

    [SerializeField]
    private Transform BottomPanel;

    [SerializeField]
    private RectTransform DragContent;
    private Vector2 initialSize;


    float disctance = 0.4f;

    void OnEnable()
    {
        // The size is captured on every enable and used as the base for both states.
        initialSize = DragContent.sizeDelta;
        StartCoroutine(CheckVisibility());
    }

    IEnumerator CheckVisibility()
    {
        while (true)
        {
            Vector3 playerRelative = objA.position;
            Vector3 previousPosition = objB.position;

            if (playerRelative.y <= previousPosition.y + disctance)
            {
                BottomPanel.gameObject.SetActive(true);
                DragContent.sizeDelta = new Vector2(initialSize.x, initialSize.y);
            }
            else
            {
                BottomPanel.gameObject.SetActive(false);
                DragContent.sizeDelta = new Vector2(initialSize.x, initialSize.y + 100);
            }
            // Waiting for the fixed update repeats the check once per physics step. Unity stops
            // the coroutine when the object is disabled, and OnEnable starts it again.
            yield return new WaitForFixedUpdate();
        }   
    }
}
