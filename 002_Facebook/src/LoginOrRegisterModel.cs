/*
 * Model for one form that serves both login and registration. LoginPage and RegisterPage set the
 * title, the two button labels and whether the second password box shows. ClickButton acts on the
 * main button, and ClickButton2 switches to the other page. Login and Register check the inputs;
 * when they pass, the alias and password go out in a "Login" or "Register" RPC, and a failed check
 * returns without any message.
 */
using EZData;

public class LoginOrRegisterModel : Context
{
    public Property<string> TitleTextProperty { get { return _privateTitleTextProperty; } }
    private readonly Property<string> _privateTitleTextProperty = new Property<string>();

    public string TitleText
    {
        get { return TitleTextProperty.GetValue(); }
        set { TitleTextProperty.SetValue(value); }
    }

    public Property<string> UserAliasProperty { get { return _privateUserAliasProperty; } }
    private readonly Property<string> _privateUserAliasProperty = new Property<string>();

    public string UserAlias
    {
        get { return UserAliasProperty.GetValue(); }
        set { UserAliasProperty.SetValue(value); }
    }

    public Property<string> PasswordProperty { get { return _privatePasswordProperty; } }
    private readonly Property<string> _privatePasswordProperty = new Property<string>();

    public string Password
    {
        get { return PasswordProperty.GetValue(); }
        set { PasswordProperty.SetValue(value); }
    }

    public Property<string> Password2Property { get { return _privatePassword2Property; } }
    private readonly Property<string> _privatePassword2Property = new Property<string>();

    public string Password2
    {
        get { return Password2Property.GetValue(); }
        set { Password2Property.SetValue(value); }
    }

    public Property<bool> Password2VisibleProperty { get { return _privatePassword2VisibleProperty; } }
    private readonly Property<bool> _privatePassword2VisibleProperty = new Property<bool>();

    public bool Password2Visible
    {
        get { return Password2VisibleProperty.GetValue(); }
        set { Password2VisibleProperty.SetValue(value); }
    }

    public Property<string> ButtonTextProperty { get { return _privateButtonTextProperty; } }
    private readonly Property<string> _privateButtonTextProperty = new Property<string>();

    public string ButtonText
    {
        get { return ButtonTextProperty.GetValue(); }
        set { ButtonTextProperty.SetValue(value); }
    }

    public Property<string> ButtonText2Property { get { return _privateButtonText2Property; } }
    private readonly Property<string> _privateButtonText2Property = new Property<string>();

    public string ButtonText2
    {
        get { return ButtonText2Property.GetValue(); }
        set { ButtonText2Property.SetValue(value); }
    }

    public void ClickButton()
    {
        // The action is chosen by comparing the current label with the localized text. ButtonText
        // must therefore have been set by LoginPage or RegisterPage in the same language; a label
        // matching neither does nothing.
        if (ButtonText == LanguageManager.inst.GetText("Login"))
        {
            Login();
        }
        else if (ButtonText == LanguageManager.inst.GetText("Register"))
        {
            Register();
        }
    }

    public void ClickButton2()
    {
        // The second button names the other page: on the login page it reads Register and opens
        // RegisterPage, and the reverse.
        if (ButtonText2 == LanguageManager.inst.GetText("Login"))
        {
            LoginPage();
        }
        else if (ButtonText2 == LanguageManager.inst.GetText("Register"))
        {
            RegisterPage();
        }
    }

    public void LoginPage()
    {
        TitleText = LanguageManager.inst.GetText("Login");
        ButtonText = LanguageManager.inst.GetText("Login");
        ButtonText2 = LanguageManager.inst.GetText("Register");
        Password2Visible = false;
    }

    public void RegisterPage()
    {
        TitleText = LanguageManager.inst.GetText("Register");
        ButtonText = LanguageManager.inst.GetText("Register");
        ButtonText2 = LanguageManager.inst.GetText("Login");
        // Only registration shows the repeat-password field.
        Password2Visible = true;
    }

    private void Login()
    {
        if (!ValidateUserAlias(UserAlias))
        {
            return;
        }

        if (!ValidatePassword(Password))
        {
            return;
        }
        UserWWWService.inst.RPC("Login", UserAlias, Password);
    }

    private void Register()
    {
        // The match check runs first, and two empty entries pass it before failing the checks
        // below. For "abc" and "abd" it returns before any request.
        if (Password != Password2)
        {
            return;
        }

        if (!ValidateUserAlias(UserAlias))
        {
            return;
        }

        if (!ValidatePassword(Password))
        {
            return;
        }
        UserWWWService.inst.RPC("Register", UserAlias, Password);
    }

    /// <summary>
    /// Rejects only null or empty aliases; any other string, whitespace included, passes.
    /// </summary>
    private bool ValidateUserAlias(string userAlias)
    {
        if (string.IsNullOrEmpty(userAlias))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same rule for passwords: null or empty fails, with no length or content check.
    /// </summary>
    private bool ValidatePassword(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            return false;
        }
        return true;
    }
}
