/*
 * Shows gained items one after another: each AddOne queues a sprite and a name in two parallel
 * queues and starts a display coroutine. Only one display loop runs at a time, and it keeps
 * dequeuing pairs until the queues are drained, so items added mid-display are shown by the loop
 * already running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PageGain : Page
{
    public override PageTypes PageEnum
    {
        get { return PageTypes.Gain; }
    }
    public ItemPic itemPic; 
    public Text itemName;
    private static PageGain me;
    public static PageGain Me
    {
        get { return PageGain.me; }
    }

    /// <summary>
    /// The two queues stay in step: AddOne enqueues to both and the loop dequeues from both, so the
    /// nth sprite pairs with the nth name.
    /// </summary>
    Queue<Sprite> spList;
    Queue<string> nameList;
    protected override void InitMe()
    {
        base.InitMe();
        me = this;
        spList = new Queue<Sprite>();
        nameList = new Queue<string>();
    }

    public void AddOne(Sprite sp, string name)
    {
        spList.Enqueue(sp);
        nameList.Enqueue(name);
        Show();
    }

    bool _isShow;
    public void Show()
    {
        StartCoroutine(_Show());
    }

    IEnumerator _Show()
    {
        // A coroutine started while another is showing exits here; the running loop will still
        // reach the newly queued items.
        if (_isShow)
            yield break;

        _isShow = true;

        Button btn = GetComponent<Button>();
        // The page's button stays disabled while items are being shown and is enabled again only
        // when the queue is drained.
        btn.interactable = false;
        while (true)
        {
            itemPic.Pic.sprite = spList.Dequeue();

            itemPic.Pic.SetNativeSize();
            itemName.text = nameList.Dequeue();

            itemPic.Pic.transform.localScale = Vector3.zero;
            itemName.transform.localScale = Vector3.zero;
            // Each frame moves the scale halfway to one, e.g. 0.5, 0.75, 0.875, and the loop waits
            // until the name's x scale reaches 1.
            while (itemName.transform.localScale.x < 1.0f)
            {
                yield return null;
                itemPic.Pic.transform.localScale = Vector3.Lerp(itemPic.Pic.transform.localScale,
                                                                Vector3.one, 0.5f);
                itemName.transform.localScale = Vector3.Lerp(itemPic.Pic.transform.localScale,
                                                             Vector3.one, 0.5f);

            }

            yield return new WaitForSeconds(1.0f);
            try
            {
                // Queue.Peek throws on an empty queue, so the catch ends the loop once every
                // queued item has been shown.
                spList.Peek();
            }
            catch
            {
                break;
            }
        }



        btn.interactable = true;
        _isShow = false;
    }

    public override void HideMe()
    {
        // Hiding is refused while items are still queued; once the queue is empty the scripting
        // flag is cleared as well.
        if (spList.Count == 0)
        {
            base.HideMe();
            GameMgr.Me.FlagScripting = false;
        }
    }
}
