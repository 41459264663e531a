/*
 * View context for the three chest slots on the map. Awake hides every slot object. On Start and
 * on each "InitChests" broadcast, it copies the chests from ChestManager into Chest1 to Chest3 and
 * shows the matching GameObject in the chests array, where index 0 belongs to Chest1 and so on.
 */
using EZData;
using UnityEngine;

public class Chests : MonoBehaviourContext
{
    public Camera uiCamera;
    public Camera mapCamera;

    public GameObject[] chests = new GameObject[3];
    
    public Property<Chest> Chest1Property { get { return _privateChest1Property; } }
    private readonly Property<Chest> _privateChest1Property = new Property<Chest>();
    public Chest Chest1
    {
        get { return Chest1Property.GetValue(); }
        set { Chest1Property.SetValue(value); }
    }

    public Property<Chest> Chest2Property { get { return _privateChest2Property; } }
    private readonly Property<Chest> _privateChest2Property = new Property<Chest>();
    public Chest Chest2
    {
        get { return Chest2Property.GetValue(); }
        set { Chest2Property.SetValue(value); }
    }

    public Property<Chest> Chest3Property { get { return _privateChest3Property; } }
    private readonly Property<Chest> _privateChest3Property = new Property<Chest>();
    public Chest Chest3
    {
        get { return Chest3Property.GetValue(); }
        set { Chest3Property.SetValue(value); }
    }

    void OnEnable()
    {
        Messenger.AddListener("InitChests", InitChests);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("InitChests", InitChests);
    }

    void Start()
    {
        InitChests();
    }

    void Awake()
    {
        foreach (var chest in chests)
            NGUITools.SetActive(chest, false);
    }

    /// <summary>
    /// Slots are cleared first so chests from an earlier list don't stay shown.
    /// </summary>
    void InitChests()
    {
        foreach (var chest in chests)
            NGUITools.SetActive(chest, false);

        Chest1 = null;
        Chest2 = null;
        Chest3 = null;

        foreach (var item in ChestManager.inst.chests)
        {
            // Each chest takes the first empty slot, or the slot already holding its id, which it
            // then replaces. With ids a, b, a, c the slots end as a, b, c; a fourth distinct id
            // matches no branch and is not shown.
            if (Chest1 == null || Chest1.ChestId == item.ChestId)
            {
                Chest1 = item;
                NGUITools.SetActive(chests[0], true);
            }
            else if (Chest2 == null || Chest2.ChestId == item.ChestId)
            {
                Chest2 = item;
                NGUITools.SetActive(chests[1], true);
            }
            else if (Chest3 == null || Chest3.ChestId == item.ChestId)
            {
                Chest3 = item;
                NGUITools.SetActive(chests[2], true);
            }
        }
    }
}
