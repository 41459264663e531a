/*
 * Defines EZData binding models for leaderboard rows and for the two lists that hold them.
 * LeaderboardItemModel wraps each displayed value of a row (rank, level, alias, credit, colours,
 * font style, label effect and visibility) in an EZData Property. Each value is exposed both as
 * the Property, for bindings, and as a plain accessor that reads or writes its value.
 * TopPlayersModel and FriendPlayersModel each hold one readonly Collection of such rows, so code
 * fills the same collection instance rather than replacing it.
 */
using UnityEngine;
using EZData;

public class LeaderboardItemModel : Context
{
    /// <summary>
    /// Each field is created once and is readonly, so views bound to a Property keep the same
    /// object for the row's whole lifetime.
    /// </summary>
    private readonly Property<Color> _privateBackgroundColorProperty = new Property<Color>();
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    private readonly Property<int> _privateRankProperty = new Property<int>();
    private readonly Property<int> _privateLevelProperty = new Property<int>();
    private readonly Property<string> _privateUserAliasProperty = new Property<string>();
    private readonly Property<int> _privateRankCreditProperty = new Property<int>();
    private readonly Property<Color> _privateAliasColorProperty = new Property<Color>();
    private readonly Property<Color> _privateRankColorProperty = new Property<Color>();
    /// <summary>
    /// Style and effect are bound as well, so the look of the rank label can vary per row, not only
    /// its text.
    /// </summary>
    private readonly Property<FontStyle> _privateRankStyleProperty = new Property<FontStyle>();
    private readonly Property<UILabel.Effect> _privateRankEffectProperty = new Property<UILabel.Effect>();

    /// <summary>
    /// Each pair below exposes the Property for binding plus a plain accessor whose setter goes
    /// through SetValue, so bound widgets see the change.
    /// </summary>
    public Property<Color> BackgroundColorProperty
    {
        get {return _privateBackgroundColorProperty;}
    }

    public Color BackgroundColor
    {
        get { return BackgroundColorProperty.GetValue(); }
        set { BackgroundColorProperty.SetValue(value); }
    }

    public Property<bool> VisibleProperty
    {
        get {return _privateVisibleProperty;}
    }

    public bool Visible
    {
        get { return VisibleProperty.GetValue(); }
        set { VisibleProperty.SetValue(value); }
    }

    public Property<int> RankProperty
    {
        get {return _privateRankProperty;}
    }

    public int Rank
    {
        get { return RankProperty.GetValue(); }
        set { RankProperty.SetValue(value); }
    }

    public Property<int> LevelProperty
    {
        get {return _privateLevelProperty;}
    }

    public int Level
    {
        get { return LevelProperty.GetValue(); }
        set { LevelProperty.SetValue(value); }
    }

    public Property<string> UserAliasProperty
    {
        get {return _privateUserAliasProperty;}
    }

    public string UserAlias
    {
        get { return UserAliasProperty.GetValue(); }
        set { UserAliasProperty.SetValue(value); }
    }

    public Property<int> RankCreditProperty
    {
        get {return _privateRankCreditProperty;}
    }

    public int RankCredit
    {
        get { return RankCreditProperty.GetValue(); }
        set { RankCreditProperty.SetValue(value); }
    }

    public Property<Color> AliasColorProperty
    {
        get {
            return _privateAliasColorProperty;
        }
    }

    public Color AliasColor
    {
        get
        {
            return AliasColorProperty.GetValue();
        }
        set
        {
            AliasColorProperty.SetValue(value);
        }
    }

    public Property<Color> RankColorProperty
    {
        get
        {
            return _privateRankColorProperty;
        }
    }

    public Color RankColor
    {
        get
        {
            return RankColorProperty.GetValue();
        }
        set
        {
            RankColorProperty.SetValue(value);
        }
    }

    public Property<FontStyle> RankStyleProperty
    {
        get
        {
            return _privateRankStyleProperty;
        }
    }

    public FontStyle RankStyle
    {
        get
        {
            return RankStyleProperty.GetValue();
        }
        set
        {
            RankStyleProperty.SetValue(value);
        }
    }

    public Property<UILabel.Effect> RankEffectProperty
    {
        get
        {
            return _privateRankEffectProperty;
        }
    }

    public UILabel.Effect RankEffect
    {
        get
        {
            return RankEffectProperty.GetValue();
        }
        set
        {
            RankEffectProperty.SetValue(value);
        }
    }
}

/// <summary>
/// Root model for the global leaderboard list; its readonly collection is filled in place.
/// </summary>
public class TopPlayersModel : Context
{
    private readonly Collection<LeaderboardItemModel> _privateTopPlayersTable = new Collection<LeaderboardItemModel>(false);

#region Property definitions
    public Collection<LeaderboardItemModel> TopPlayersTable
    {
        get { return _privateTopPlayersTable; }
    }
#endregion
}

/// <summary>
/// Same shape as TopPlayersModel, holding the friends list.
/// </summary>
public class FriendPlayersModel : Context
{
    private readonly Collection<LeaderboardItemModel> _privateFriendPlayersTable = new Collection<LeaderboardItemModel>(false);

#region Property definitions
    public Collection<LeaderboardItemModel> FriendPlayersTable
    {
        get { return _privateFriendPlayersTable; }
    }
#endregion
}
