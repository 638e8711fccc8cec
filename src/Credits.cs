/*
 * Shows a scrolling credits panel. Open slides the options menu's parent down and this panel in
 * from above. OpenAnimation then fills scrollableNode with name slots cloned from two templates,
 * sorted by last word. When the slide tween completes, TrasCompleted stores the scroll start and
 * lets Update scroll the node upward, looping back once the company logo has been seen and then
 * scrolled out of view. The back button starts Close, which reverses both slides, destroys the
 * created slots and deactivates the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Credits : MonoBehaviour {

    public BravoText referenceName1;
    public BravoText referenceName2;
    public string[] names;
    public SpriteButton backButton;
    public float rowOffset = 120f;
    public float companyLofoOffset = 220f;
    public Transform companyLogo;
    public Transform scrollableNode;
    public float initialOffset;
    public float scrollSpeed;
    private Vector3 scrollOriginalPosition;
    private Vector3 originalPosition;
    private bool showed;
    private SpriteButton options;
    private bool traslationFinished;
    /// <summary>
    /// Holds every clone made in OpenAnimation so that Close can destroy them.
    /// </summary>
    List<GameObject> createdElements = new List<GameObject>();


    void OnEnable() {

        // Close sets enabled to false, which runs OnDisable and drops this handler; Open sets it
        // back to true, which subscribes again.
        backButton.onTouchUp += HandleBackButtononTouchUp;
    }

    void OnDisable() {

        backButton.onTouchUp -= HandleBackButtononTouchUp;
    }


    public void Open(SpriteButton _options) {

        options = _options;

        iTween.MoveTo(options.transform.parent.gameObject, options.transform.parent.position + Vector3.down * 900f, .7f);

        enabled = true;
        originalPosition = transform.position;
        traslationFinished = false;
        // The coroutine runs on the options button's component, not on this one.
        _options.StartCoroutine(OpenAnimation(_options));

    }

    public IEnumerator OpenAnimation(SpriteButton _options) {

        iTween.Stop(gameObject);
        // MoveFrom starts 2500 units above and lands at the current position after 1.3 s; iTween
        // then calls TrasCompleted on this object, which starts the scroll.
        iTween.MoveFrom(gameObject, iTween.Hash("position", gameObject.transform.position + Vector3.up * 2500f, "time", 1.3f, "oncomplete", "TrasCompleted"));
        backButton.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.3f);
        BravoTransformMethods.BravoSetActiveRecursively(gameObject, true);
        // Sorts by the text after the last space, so "Ana Lopez" comes after "Bo Diaz"; a name
        // with no space is compared whole.
        System.Array.Sort(names, ((name1, name2) => {
                string[] surname1 = name1.Split(' ');
                string[] surname2 = name2.Split(' ');

                return surname1[surname1.Length - 1].CompareTo(surname2[surname2.Length - 1]);
            }));
        int row = 0;
        BravoText newNameSlot = null;
        // Odd i uses the first template and even i the second, so names fill two columns. Row is
        // i-1 or i-2, which puts each pair at the same height: with rowOffset 120, i = 3 and 4
        // both use row 2 and move down 240.
        for (int i = 1; i <= names.Length; i++) {

            if (i % 2 != 0) {
                
                newNameSlot = Instantiate(referenceName1, referenceName1.transform.position, Quaternion.identity) as BravoText;
                row = i - 1;

            } else {

                newNameSlot = Instantiate(referenceName2, referenceName2.transform.position, Quaternion.identity) as BravoText;
                row = i - 2;
            }
            createdElements.Add(newNameSlot.gameObject);
            newNameSlot.transform.position += Vector3.down * (row * rowOffset);
            newNameSlot.transform.parent = scrollableNode;
            newNameSlot.SetText(names[i - 1]);
        }

        // Places the logo companyLofoOffset above the y of the last slot created.
        companyLogo.transform.position = new Vector3(companyLogo.transform.position.x, newNameSlot.transform.position.y + companyLofoOffset, companyLogo.transform.position.z);

        // Shifts the whole list so it starts initialOffset below its laid-out place.
        scrollableNode.Translate(Vector3.down * initialOffset);

        referenceName1.gameObject.SetActive(false);
        referenceName2.gameObject.SetActive(false);
    }

    void TrasCompleted() {

        // Stores the point that Reset returns the list to on each loop.
        scrollOriginalPosition = scrollableNode.position;
        traslationFinished = true;

    }

    public IEnumerator Close() {

        iTween.Stop(gameObject);
        iTween.MoveTo(scrollableNode.gameObject, scrollableNode.transform.position + Vector3.up * 3000f, .6f);
        yield return new WaitForSeconds(.5f);
        // Moves the options menu's parent back up by the 900 units that Open moved it down.
        iTween.MoveTo(options.transform.parent.gameObject, options.transform.parent.position + Vector3.up * 900f, .7f);
        iTween.MoveTo(gameObject, gameObject.transform.position + Vector3.up * 2500f, 1.3f);        
        // Stops the scrolling in Update and, through OnDisable, the back button handler.
        enabled = false;

        yield return new WaitForSeconds(1.3f);
                
        transform.position = originalPosition;
        scrollableNode.gameObject.SetActive(false);
        scrollableNode.transform.localPosition = Vector3.zero;
        showed = false;

        foreach (GameObject toDelete in createdElements) {
            Destroy(toDelete);
        }
        gameObject.SetActive(false);
    }

    void Update() {

        if (traslationFinished == true) {

            scrollableNode.Translate(Vector3.up * scrollSpeed * Time.deltaTime);

            // showed makes the reset wait until the logo has been on screen once; without it the
            // list would reset at once, before the logo first scrolls into view.
            if (!companyLogo.renderer.isVisible && showed == true) {

                Reset();

            }

            if (showed == false && companyLogo.renderer.isVisible) {

                showed = true;

            }

        }
    }

    void Reset() {

        scrollableNode.position = scrollOriginalPosition;
        showed = false;

    }

    private void HandleBackButtononTouchUp(InputManager.TouchCollision _collisionInfo) {

        StartCoroutine(Close());

    }
}
