/*
 * In Awake it creates a LoginOrRegisterModel and sets it as the context of the NguiRootContext on
 * this object. In Start it opens the form on its login page.
 */
using UnityEngine;

public class LoginOrRegisterPageLogic : MonoBehaviour
{
    public NguiRootContext View;
    public LoginOrRegisterModel root;
    // Use this for initialization
    void Awake()
    {
        if (View == null)
        {
            View = this.GetComponent<NguiRootContext>();
        }

        if (View == null)
        {
            MyDebug.Debug.LogError("View is null");
            return;
        }

        root = new LoginOrRegisterModel();
        View.SetContext(root);
    }

    void Start()
    {
        root.LoginPage();
    }
}
