/*
 * Plays the popup shown when an achievement is completed. Play sets the label and star visibility
 * from the numeric id, starts the main tween forward, and yields until clicked is set. The tween's
 * finish calls TweenFinish, which plays the new star's animation. That animation's finish calls
 * TweenFinish2, which waits two seconds, releases Play and plays the tween backward. Release ends
 * the wait at once.
 */
using System.Collections;
using MyDebug;


public class AchievementUnlock : MonoSingleton<AchievementUnlock>
{

    public UIPlayTween tween;

    public UILabel achievementName;

    public UIPlayAnimation[] stars = new UIPlayAnimation[3];

    bool clicked;

    public bool forward;

    public int index = -1;


   

    public IEnumerator Play(string achievementId)
    {
        // Registered as one-shot, so each Play call registers it again.
        EventDelegate.Add(tween.onFinished, TweenFinish, true);

        Debug.Log(achievementId);

        clicked = false;
      
        // Ids come in threes: tier = id % 3, with 0 read as 3. Stars below tier-1 stay visible,
        // and star tier-1 is hidden so its animation can reveal it. Example: id 5 gives tier 2,
        // shows star 0, animates star 1, and gives group (5-2)/3+1 = 2.
        index = int.Parse(achievementId) % 3;
        if (index == 0)
            index = 3;
					
        Debug.Log(index);
				
        for (int i = 0; i < stars.Length; i++)
        {
            Debug.Log(i);
            if (i < index - 1)
            {
                NGUITools.SetActive(stars[i].gameObject, true);
            }
            else
            {
                NGUITools.SetActive(stars[i].gameObject, false);
            }
        }
				
        int groupId = ((int.Parse(achievementId) - index) / 3) + 1;
        achievementName.text = LanguageManager.inst.GetText("Achievement" + groupId);
		    
        forward = true;
		
        tween.Play(forward);
        UnitsAudioHelper.PlayeUIClip("AchievementCompleted");
        while (!clicked)
        {
            yield return null;

        }
    }

    public void TweenFinish()
    {
        Debug.Log("TweenFinish");
        if (forward)
        {
            Debug.Log("TweenFinish" + forward);
            // Cleared so that WaitFor plays the main tween in reverse.
            forward = false;
            EventDelegate.Add(stars[index - 1].onFinished, TweenFinish2, true);
            stars[index - 1].Play(true);
        }
    }

    void TweenFinish2()
    {
        Debug.Log("TweenFinish2");
        StartCoroutine(WaitFor());
    }

    IEnumerator WaitFor()
    {
        yield return new UnityEngine.WaitForSeconds(2f);
        clicked = true;
        tween.Play(forward);

    }

    public override void Release()
    {
        forward = false;
        clicked = true;
    }
}
