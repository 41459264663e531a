/*
 * Binds a rating-page model to the view. At Start it adds one row per rating tier, marks the tier
 * holding the player's rank credit, copies that tier's iron and silver bonus into the model, and
 * starts a coroutine on the table with that tier's index.
 */
using UnityEngine;
using EZData;
using MyDebug;
using Debug = MyDebug.Debug;

public class VSRatingPageLogic : MonoBehaviour {

	public NguiRootContext View;
	public VSRatingPageModel root;
	
	void Awake()
	{
		if (View == null)
		{
			this.View = GetComponent<NguiRootContext>();
		}
		if (View == null)
		{
			Debug.LogError("View is null");
			return;
		}
        this.root = new VSRatingPageModel();
        root.Player = Player.Instance;
		this.View.SetContext(root);
	}
	// Use this for initialization
	void Start () {
		InitVSRatingPage ();
	}

	void InitVSRatingPage()
	{
		int count = 0;
		// This stays -1 when no tier contains the credit, and that value is then passed to
		// CenterItem.
		int	ownRankIndex = -1;
		foreach(VSRating v in BasicAttrManager.instance.VSRatingDataList)
		{
			VSRatingItemModel item = new VSRatingItemModel();
			item.MedalName 	= LanguageManager.inst.GetText (v.medal);
			item.SpriteName = v.medal;
			// Rows alternate: even indices get a translucent gold tint, and odd indices are fully
			// transparent.
			item.BackgroundColor = count % 2 == 0 ? new Color(169f/255,129f/255, 0, 40f/255) : new Color(0, 0, 0, 0);
			// The top tier has no upper bound, so it shows a fixed, colour-tagged max label and a
			// colour-tagged min.
			if	(v.maxVal	== int.MaxValue) {
				item.MaxValue = "[FFFFFF]5000[-]";
				item.MinValue = "[000000]"	+	v.minVal.ToString ()	;
			}	
			else {
				item.MaxValue = v.maxVal.ToString ();
				item.MinValue = v.minVal.ToString ();
			}

			if	(Player.Instance.RankCredit >= v.minVal && Player.Instance.RankCredit <= v.maxVal)
			{
				root.BonusIron	=	v.iron;
				root.BonusSilver	=	v.silver;
				ownRankIndex	=	count;
				item.IsCurrentLevel = true;
			}	else	{
				item.IsCurrentLevel = false;
			}
			count++;
			root.VSRatingTable.Add(item);
		}

		root.VSRatingDesc = LanguageManager.inst.GetText ("VSRatingDesc");
		StartCoroutine	(root.VSRatingTable.CenterItem	(	ownRankIndex,	0.2f	)	);
	}
	
}
