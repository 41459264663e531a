/*
 * Drives the push-pack offer page. Awake binds a PushPackModel to the NGUI view. InitPushPackPage
 * copies the current offer from IAPProductManager into the model and runs on Start, on each later
 * OnEnable and on every "PushPackUpdate" message while the page is enabled. Update refreshes the
 * countdown text every frame from PushPackManager.leftSeconds.
 */
using UnityEngine;

public class PushPackPageLogic : MonoBehaviour
{
	public NguiRootContext View;
    public UICenterGrid grid;

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation; this flag makes that first
    /// OnEnable skip the init, so Start does it once and later re-activations redo it.
    /// </summary>
    private bool started;
	
	public PushPackModel root = new PushPackModel();
	
	void Awake()
	{
		if (View == null){
			View = GetComponent<NguiRootContext>();
		}
		if (View == null){
			MyDebug.Debug.LogError("View is null");
			return;
		}
		View.SetContext(root);
	}

	void Start()
	{
		this.started = true;
		InitPushPackPage();
	}

	void OnEnable()
	{
		// The listener exists only while enabled and is removed in OnDisable, so a hidden page
		// ignores offer updates until shown again.
		Messenger.AddListener("PushPackUpdate", InitPushPackPage);
        if (started)
        {
		    InitPushPackPage();
        }
	}

	void OnDisable()
	{
		Messenger.RemoveListener("PushPackUpdate", InitPushPackPage);
	}
	
	private void InitPushPackPage()
	{

        // With no active pack id, the page closes itself through ClickFirstMask instead of showing
        // stale data.
        if (!string.IsNullOrEmpty(MonoSingleton<PushPackManager>.inst.pushPackId))
        {
            // The indexer throws if pushPackId is not a key of productsOfPush.
            IAPProductManager.IAPProduct pushProduct = Singleton<IAPProductManager>.inst.productsOfPush[MonoSingleton<PushPackManager>.inst.pushPackId];
            MyDebug.Debug.Log(pushProduct.packName);
            root.TitleText = MonoSingleton<LanguageManager>.inst.GetText(pushProduct.packName);
            root.Gold = pushProduct.gold;
            root.Silver = pushProduct.silver;
            root.Iron = pushProduct.iron;
            root.Scale = MonoSingleton<LanguageManager>.inst.GetText(pushProduct.scale);
            

            root.id = pushProduct.productId;
            //亚洲符号展示不一样
            bool istrue = MonoSingleton<LanguageManager>.inst.language==SupportedLanguage.Japan;
            if (istrue)
            {
                // Both the number and the currency sign pass through GetText, so each can be
                // localised; only their order changes with the language.
                root.Price = MonoSingleton<LanguageManager>.inst.GetText(pushProduct.price) + MonoSingleton<LanguageManager>.inst.GetText("$");
            }
            else
            {
                root.Price =  MonoSingleton<LanguageManager>.inst.GetText("$") + MonoSingleton<LanguageManager>.inst.GetText(pushProduct.price);
            }

            if (grid != null)
            {
                // Repositioning after the text changes lets the grid lay out the new content.
                grid.Reposition();
            }
        }
        else
        {
            MonoSingleton<PageController>.inst.ClickFirstMask();
        }
	}

	void Update()
	{
		root.ExpiresTime = ServersTime.FormatTime(MonoSingleton<PushPackManager>.inst.leftSeconds);
	}

}
