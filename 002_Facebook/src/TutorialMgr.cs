/*
 * Tells the game whether the first-battle tutorial is running and which step it is at. Level1 sets
 * it working for a new player; the tutorial battle is fought with a fixed army and reaches the
 * air-support step once it starts. It ends back in the main menu after that battle, or at once
 * through Quit when a server call fails.
 */
public class TutorialMgr
{
    private static TutorialMgr _inst = null;
    public static TutorialMgr Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new TutorialMgr();
            }
            return _inst;
        }
    }

    private bool isWork = false;
    private bool battleFought = false;
    private TutorialProccess curProccess;

    public bool IsWork { get { return isWork; } }
    public TutorialProccess CurProccess { get { return curProccess; } }

    private TutorialMgr()
    {
        Messenger.AddListener("GameStartEvent", OnGameStart);
        Messenger.AddListener("GameEndEvent", OnGameEnd);
        Messenger.AddListener("EnterMainMenu", OnEnterMainMenu);
    }

    public void SetWork(bool _work)
    {
        isWork = _work;
        battleFought = false;
    }

    public void Quit()
    {
        SetWork(false);
    }

    private void OnGameStart()
    {
        if (isWork)
        {
            curProccess = TutorialProccess.P_2_08_WaitEnemyHurtByAirforce;
        }
    }

    private void OnGameEnd()
    {
        battleFought = isWork;
    }

    private void OnEnterMainMenu()
    {
        if (battleFought)
        {
            Quit();
        }
    }
}
