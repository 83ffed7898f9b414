/*
 * Alternates a group of characters between walking and pausing. Move sets a 2 to 3 second walk and
 * staggers each character's starting frame, while Idle sets a 1 to 4 second pause. OnLateUpdate
 * gets elapsed time from its caller, counts down the current phase and steps every character's
 * frame while walking. Init turns the component off and starts the first walk.
 */
using UnityEngine;

[System.Serializable]
public class CrowdCharacterGroupAnimation : MonoBehaviour
{
    private const float SPEED_PER_FRAME = 0.02f;

    private const float TIME_IDLE_MIN = 1f;
    private const float TIME_IDLE_MAX = 4f;
    private const float TIME_MOVE_MIN = 2f;
    private const float TIME_MOVE_MAX = 3f;

    public CrowdCharacterAnimation[] characters;

    [HideInInspector]
    private bool isPause;

    private float timerFrame;
    private float timerAnim;

    public void Init()
    {
        enabled = false;

        foreach (CrowdCharacterAnimation character in characters)
        {
            if (character != null)
            {
                character.Init();
            }
        }

        Move();
    }

    public void Idle()
    {
        isPause = true;
        timerAnim = Random.Range(TIME_IDLE_MIN, TIME_IDLE_MAX);
    }

    public void Move()
    {
        isPause = false;
        timerAnim = Random.Range(TIME_MOVE_MIN, TIME_MOVE_MAX);

        for (int i = 0; i < characters.Length; ++i)
        {
            if (characters[i] != null)
            {
                // Staggers starting frames by two per slot, so the character at index 3 starts on
                // frame 6.
                characters[i].SetFrame(i * 2);
            }
        }
    }

    public void OnLateUpdate(float p_time)
    {
        //motion delay
        if (isPause)
        {
            if (timerAnim > 0f)
            {
                timerAnim -= p_time;
            }
            else
            {
                Move();
            }
            return;
        }

        //check for pause
        timerAnim -= p_time;
        if (timerAnim < 0f)
        {
            Idle();
            return;
        }

        //update frame
        if (timerFrame > SPEED_PER_FRAME)
        {
            timerFrame = 0;
            foreach (CrowdCharacterAnimation character in characters)
            {
                if (character != null)
                {
                    character.NextFrame();
                }
            }
        }
        else
        {
            timerFrame += p_time;
        }
    }
}
