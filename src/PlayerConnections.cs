/*
 * Animates a row of up to five player slots, which are siblings under one parent, as players join
 * and leave. Enabling a slot places it according to its player number, plays its entrance and a
 * sound, and resets the shared TimeLeft count to 20. It also makes the first sibling call
 * Rearrangement every 0.025 s, which slides the active slots toward evenly spaced targets and
 * cancels itself once they arrive. Slot 1 instead brings in slot 2 after 0.3 s. Setting leave
 * makes Update start QuitPlayer, which moves the slot to the back, renumbers the others and
 * deactivates it.
 */
using UnityEngine;
using System.Collections;

public class PlayerConnections : MonoBehaviour
{
    public TimeLeft timeLeft;

    /// <summary>
    /// Expected to be 1 to 5 and picks the entrance in OnEnable; any other value makes OnEnable do
    /// nothing. QuitPlayer renumbers siblings 1 to 4 to their index + 1.
    /// </summary>
    public int player;
    /// <summary>
    /// Polled in Update. Setting it to true removes this slot.
    /// </summary>
    public bool leave;

    /// <summary>
    /// Distance moved per Rearrangement call. It is fixed once from the deltaTime seen in Start,
    /// not per call. With deltaTime 0.02 it is 0.1, so a slot 0.9 away arrives in 9 calls, about
    /// 0.225 s at one call per 0.025 s. It is zero until Start has run.
    /// </summary>
    private float step;

    void Start()
    {
        step = 5 * Time.deltaTime;
    }

    void OnEnable()
    {
        if (player == 1)
        {
            StartCoroutine(EnterFirstPlayers());
        }
        else if (player == 2)
        {
            // A joining slot starts at the right of the row, 0.45 apart per number (2.25, 2.7,
            // 3.15, 3.6). Rearrangement then slides the whole row into its centred layout.
            timeLeft.count = 20;
            transform.localPosition = new Vector3(2.25f, 0, 0);
            transform.GetChild(0).GetComponent<Animator>().SetBool("Enter", true);

            // Rearrangement runs on the first sibling, so that component owns the repeat. Its
            // CancelInvoke, called with no arguments, also clears repeats started by earlier
            // joins.
            transform.parent.GetChild(0).GetComponent<PlayerConnections>().InvokeRepeating("Rearrangement", 0, 0.025f);
            GetComponent<AudioFromAnim>().PlayOnTouch(1);
        }
        else if (player == 3)
        {
            timeLeft.count = 20;
            transform.localPosition = new Vector3(2.7f, 0, 0);
            transform.GetChild(0).GetComponent<Animator>().SetBool("Enter", true);
            GetComponent<AudioFromAnim>().PlayOnTouch(1);
            transform.parent.GetChild(0).GetComponent<PlayerConnections>().InvokeRepeating("Rearrangement", 0, 0.025f);
        }
        else if (player == 4)
        {
            timeLeft.count = 20;
            transform.localPosition = new Vector3(3.15f, 0, 0);
            transform.GetChild(0).GetComponent<Animator>().SetBool("Enter", true);
            GetComponent<AudioFromAnim>().PlayOnTouch(1);
            transform.parent.GetChild(0).GetComponent<PlayerConnections>().InvokeRepeating("Rearrangement", 0, 0.025f);
        }
        else if (player == 5)
        {
            timeLeft.count = 20;
            transform.localPosition = new Vector3(3.6f, 0, 0);
            transform.GetChild(0).GetComponent<Animator>().SetBool("Enter", true);
            GetComponent<AudioFromAnim>().PlayOnTouch(1);
            transform.parent.GetChild(0).GetComponent<PlayerConnections>().InvokeRepeating("Rearrangement", 0, 0.025f);
        }
    }

    IEnumerator EnterFirstPlayers()
    {
        if (player == 1)
        {
            // Slot 1 starts at 1.35, the two-slot position, because this coroutine brings slot 2
            // in after 0.3 s.
            transform.localPosition = new Vector3(1.35f, 0, 0);
            transform.GetChild(0).GetComponent<Animator>().SetBool("Enter", true);
        }
        yield return new WaitForSeconds(0.3f);
        // Activating sibling 1 runs its OnEnable. If its player is 2, that also places it at 2.25
        // and starts the rearrangement.
        transform.parent.GetChild(1).gameObject.SetActive(true);
        transform.parent.GetChild(1).localPosition = new Vector3(2.25f, 0, 0);
        transform.parent.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Enter", true);
    }

    IEnumerator QuitPlayer()
    {
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("Leave");
        // The index is this slot's own child count plus 4, so it is at least 4. That puts the slot
        // behind the remaining ones, which shift down to the lower indices that Rearrangement
        // positions.
        transform.SetSiblingIndex(transform.childCount + 4);
        
        // After the reorder, siblings 1 to 4 get player numbers that match their new position;
        // sibling 0 keeps its number. This needs at least five children, each with this component.
        for (int l = 1; l < 5; l++)
        {
            transform.parent.GetChild(l).GetComponent<PlayerConnections>().player = l + 1;
        }

        // Gives the Leave trigger 0.25 s to play before the slot is hidden.
        yield return new WaitForSeconds(0.25f);
        transform.parent.GetChild(0).GetComponent<PlayerConnections>().InvokeRepeating("Rearrangement", 0, 0.025f);
        timeLeft.count = 20;
        // Deactivating ends this coroutine, so it must come last. After this the active count is
        // one lower for the following Rearrangement calls.
        transform.gameObject.SetActive(false);
    }

    public void Rearrangement()
    {
        // Counts every active child of the parent, whatever components it has, to choose the
        // target layout.
        int layout = 0;
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i).gameObject.activeSelf)
            {
                layout = layout + 1;
            }
        }

        // Targets are 0.9 apart and centred on 1.8. For example, three slots go to 1.8 - 0.9, 1.8
        // and 1.8 + 0.9, i.e. 0.9, 1.8, 2.7. A count of 0 or above 5 matches no branch, so the
        // repeat keeps running.
        if (layout == 1)
        {
            // With a single slot, it moves only when this component's player is 1.
            if (player == 1)
            {
                transform.parent.GetChild(0).localPosition = Vector3.MoveTowards(transform.parent.GetChild(0).localPosition, new Vector3(1.8f, 0, 0), step);
                if (transform.parent.GetChild(0).localPosition == new Vector3(1.8f, 0, 0))
                {
                    // MoveTowards lands exactly on the target once it is within step, so this test
                    // is eventually met and the repeat stops.
                    CancelInvoke();
                }
            }
        }

        else if (layout == 2)
        {
            transform.parent.GetChild(0).localPosition = Vector3.MoveTowards(transform.parent.GetChild(0).localPosition, new Vector3(1.35f, 0, 0), step);
            transform.parent.GetChild(1).localPosition = Vector3.MoveTowards(transform.parent.GetChild(1).localPosition, new Vector3(2.25f, 0, 0), step);
            if (transform.parent.GetChild(0).localPosition == new Vector3(1.35f, 0, 0) && transform.parent.GetChild(1).localPosition == new Vector3(2.25f, 0, 0))
            {
                CancelInvoke();
            }
        }

        else if (layout == 3)
        {
            transform.parent.GetChild(0).localPosition = Vector3.MoveTowards(transform.parent.GetChild(0).localPosition, new Vector3(0.9f, 0, 0), step);
            transform.parent.GetChild(1).localPosition = Vector3.MoveTowards(transform.parent.GetChild(1).localPosition, new Vector3(1.8f, 0, 0), step);
            transform.parent.GetChild(2).localPosition = Vector3.MoveTowards(transform.parent.GetChild(2).localPosition, new Vector3(2.7f, 0, 0), step);
            if (transform.parent.GetChild(0).localPosition == new Vector3(0.9f, 0, 0) && transform.parent.GetChild(1).localPosition == new Vector3(1.8f, 0, 0) && transform.parent.GetChild(2).localPosition == new Vector3(2.7f, 0, 0))
            {
                CancelInvoke();
            }
        }

        else if (layout == 4)
        {
            transform.parent.GetChild(0).localPosition = Vector3.MoveTowards(transform.parent.GetChild(0).localPosition, new Vector3(0.45f, 0, 0), step);
            transform.parent.GetChild(1).localPosition = Vector3.MoveTowards(transform.parent.GetChild(1).localPosition, new Vector3(1.35f, 0, 0), step);
            transform.parent.GetChild(2).localPosition = Vector3.MoveTowards(transform.parent.GetChild(2).localPosition, new Vector3(2.25f, 0, 0), step);
            transform.parent.GetChild(3).localPosition = Vector3.MoveTowards(transform.parent.GetChild(3).localPosition, new Vector3(3.15f, 0, 0), step);
            if (transform.parent.GetChild(0).localPosition == new Vector3(0.45f, 0, 0) && transform.parent.GetChild(1).localPosition == new Vector3(1.35f, 0, 0) && transform.parent.GetChild(2).localPosition == new Vector3(2.25f, 0, 0) && transform.parent.GetChild(3).localPosition == new Vector3(3.15f, 0, 0))
            {
                CancelInvoke();
            }
        }

        else if (layout == 5)
        {
            // Only the first four slots are moved. The fifth keeps the 3.6 position that OnEnable
            // gives player 5, which completes the 0.9 spacing starting from 0.
            transform.parent.GetChild(0).localPosition = Vector3.MoveTowards(transform.parent.GetChild(0).localPosition, new Vector3(0, 0, 0), step);
            transform.parent.GetChild(1).localPosition = Vector3.MoveTowards(transform.parent.GetChild(1).localPosition, new Vector3(0.9f, 0, 0), step);
            transform.parent.GetChild(2).localPosition = Vector3.MoveTowards(transform.parent.GetChild(2).localPosition, new Vector3(1.8f, 0, 0), step);
            transform.parent.GetChild(3).localPosition = Vector3.MoveTowards(transform.parent.GetChild(3).localPosition, new Vector3(2.7f, 0, 0), step);
            if (transform.parent.GetChild(0).localPosition == new Vector3(0, 0, 0) && transform.parent.GetChild(1).localPosition == new Vector3(0.9f, 0, 0) && transform.parent.GetChild(2).localPosition == new Vector3(1.8f, 0, 0) && transform.parent.GetChild(3).localPosition == new Vector3(2.7f, 0, 0))
            {
                CancelInvoke();
            }
        }
    }

    void Update()
    {
        if (leave)
        {
            StartCoroutine(QuitPlayer());
            // Cleared right after starting, so each request starts only one QuitPlayer.
            leave = false;
        }
    }
}
