/*
 * Drives the vertex colors of a SmoothMoves animation's mesh from the public color field every
 * frame. Heal and attack flashes tween color from black toward a target color, then back to black.
 * iTween calls ChangeColor, BackColor and EndChangeColor by method name, so renaming them breaks
 * the chain. Only one flash runs at a time, and an attack rise blocks heal flashes until
 * EndAttackRiseEffect is called. OnEnable resets the color to opaque black.
 */
using UnityEngine;

public class UnitColorManager : MonoBehaviour
{
	public SmoothMoves.BoneAnimation _anim;		//魔神身上的動畫數值

	public Color color = Color.black;

    /// <summary>
    /// Starts as gray, unlike the black default color, so the first SetMeshColor call writes to the
    /// mesh.
    /// </summary>
    private Color lastColor = Color.gray;					//上一筆的顏色
    private Color healColor = Color.gray;					//空投機補血顏色效果
    private Color attackColor = Color.red;					//魔神攻勢時閃爍的顏色
    private Color targetColor = Color.white;				//將變色的顏色
    private float changeTime = 0.1f;						//確定開始或結束後的時間

    private bool isAttackRise = false;						//是否正在魔神炸時
    private bool isChangeColor = false;					//是否已開始變色		

    void Start()
    {
        if(PlayerCommander2D.IsExist())
        {
            healColor = PlayerCommander2D.Instance.HealingColor;
            attackColor = PlayerCommander2D.Instance.PowerUpColor;
        }
	    SetMeshColor(color);
    }

    void OnEnable()
    {
        Reset();
    }

    void Update()
    {
		SetMeshColor(color);
	}

    private void SetMeshColor( Color col )
    {
        // Compares the color field, not the argument, and skips the write when nothing changed.
        // This avoids rebuilding the array every frame.
        if (lastColor == color) { return; }
        if (_anim == null) { return; }
        
        
        Color[] col_list = new Color[_anim.mRenderer.sharedMesh.colors.Length];
        for (int i=0; i < col_list.Length; i++) {
            col_list [i] = col;
        }
        // Writes the shared mesh, so every renderer using that mesh shows the new color.
        _anim.mRenderer.sharedMesh.colors = col_list;
        lastColor = color;        
    }

    public void BeginHealing()
    {
        if (!isAttackRise)
        {//如果魔神再攻勢中，就不能補血
            targetColor = healColor;
            BeginChangeColor(0.3f);
        }
    }

    public void BeginAttackRise()
    {
        targetColor = attackColor;
        BeginChangeColor(0.3f);
        isAttackRise = true;
    }

    public void EndAttackRiseEffect()
    {
        isAttackRise = false;
    }

    /// <summary>
    /// 開始變色
    /// </summary>
    /// <param name="_changeTime">要花的時間長度</param>
    private void BeginChangeColor(float _changeTime)
    {
        // A new flash is ignored while one runs. Because targetColor was already set, a mid-flash
        // call still redirects the remaining lerp toward the new color.
        if (isChangeColor)
            return;

        // Example: 0.3 gives a 0.15-second rise. The fall then takes changeTime, which is 0.1
        // seconds.
        float time = _changeTime/2f;

        isChangeColor = true;
        ChangeColor(0);

        iTween.ValueTo(gameObject, iTween.Hash(
            "time", time,
            "from", 0,
            "to", 1,
            "onupdate", "ChangeColor",
            "onupdatetarget", gameObject,
            "oncompletetarget", gameObject,
            "oncomplete", "BackColor"
            ));
    }

    /// <summary>
    /// 變回原來的顏色
    /// </summary>
    private void BackColor()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "time", changeTime,
            "from", 1,
            "to", 0,
            "onupdate", "ChangeColor",
            "onupdatetarget", gameObject,
            "oncompletetarget", gameObject,
            "oncomplete", "EndChangeColor"
            ));
    }

    private void EndChangeColor()
    {
        // Stops every iTween on this GameObject, not only the color tweens.
        iTween.Stop(gameObject);
        isChangeColor = false;
        ChangeColor(0);
    }

    private void ChangeColor(float val)
    {
        val = Mathf.Clamp01(val);
        float alpha = color.a;
        // Keeps the current alpha. Example: a red target at val 0.5 gives RGB (0.5, 0, 0).
        color = Color.Lerp(Color.black, targetColor, val);
        color.a = alpha;
    }

    private void Reset()
    {
        // Alpha is set to 1 first, and EndChangeColor then keeps it while turning the color black.
        color = new Color(0f, 0f, 0f, 1f);
        EndChangeColor();
        EndAttackRiseEffect();
    }

}
