/*
 * Static helpers for game code: z-depth adjustment of positions, parsing unit codes (first letter
 * is the country, second letter 'F' marks support), pairing countries, mapping between workshop
 * and city types, commander level and experience math, diamond costs for speed-ups, and building a
 * Hashtable from alternating keys and values. Every experience helper reads per-level totals
 * through GetCmdMinTotalExp, so BasicAttrManager.instance must exist before any of them is called.
 */
using System;
using System.Collections;
using MyDebug;

public class DataUtil
{
	public const int MAX_CMD_LEVEL = 90;

	public const float CENTAGE = 0.01f;

	public const float UTIL_SCALE = 2.1f;

	public static UnityEngine.Color ExpAddTxtColor = new UnityEngine.Color(0.5764706f, 0.85490197f, 0.98039216f);

	public static string debugLine = " ------------------------------------debugLine---------- : ";

	public static UnityEngine.Vector3 GetSuitablePos(UnityEngine.Vector3 _sourcePos)
	{
		// Depth follows height above the road bottom, so a point 30 units above
		// RoadManager.RoadBottomY gets z 1.5; the caller's vector is a struct copy and stays
		// unchanged.
		_sourcePos.z = (_sourcePos.y - RoadManager.RoadBottomY) * 0.05f;
		return _sourcePos;
	}

	public static UnityEngine.Vector3 GetVisableZ(UnityEngine.Vector3 _sourcePos)
	{
		return GetVisableZ(_sourcePos, 20f);
	}

	public static UnityEngine.Vector3 GetVisableZ(UnityEngine.Vector3 _sourcePos, float delta)
	{
		// Only z changes; with the default delta of 20, z becomes -20.
		_sourcePos.z = 0f - delta;
		return _sourcePos;
	}

	public static string GetUnitShortCode(string _unitCode)
	{
		// A three-character code loses its leading country letter, so "GF2" becomes "F2"; other
		// lengths come back unchanged, and null throws.
		if (_unitCode.Length == 3)
		{
			return _unitCode.Substring(1);
		}
		return _unitCode;
	}

	public static Country GetCountryFromUnitCode(string _unitCode)
	{
		Country result = Country.USSR;
		try
		{
			// An empty code throws on index 0 and a null code throws too; both are caught and
			// logged, and the result stays at the USSR default.
			switch (_unitCode[0])
			{
			case 'G':
				result = Country.DE;
				break;
			case 'R':
				result = Country.USSR;
				break;
			default:
				Debug.Log("unknown Country Code" + _unitCode);
				result = Country.USSR;
				break;
			}
		}
		catch
		{
			Debug.LogError("GetCountryFromUnitCode Failed !!!");
		}
		return result;
	}

	public static string GetCountryHeadCode(Country _country)
	{
		return _country switch
		{
			Country.DE => "G", 
			Country.USSR => "R", 
			_ => "R", 
		};
	}

	public static Country AutoConfigEnemyCountry(Country _localCountry)
	{
		Country result = Country.DE;
		switch (_localCountry)
		{
		case Country.DE:
			result = Country.USSR;
			break;
		case Country.USSR:
			result = Country.DE;
			break;
		}
		return result;
	}

	public static bool IsCountryOpen(Country _country)
	{
		bool result = false;
		switch (_country)
		{
		case Country.DE:
			result = true;
			break;
		case Country.USSR:
			result = true;
			break;
		default:
			result = false;
			break;
		}
		return result;
	}

	public static bool IsSupport(string _unitCode)
	{
		if (_unitCode == null || _unitCode.Length != 3)
		{
			return false;
		}
		// The second character follows the country letter; IsSupportShortCode checks the first
		// character of the two-letter short form instead.
		if (_unitCode[1] == 'F')
		{
			return true;
		}
		return false;
	}

	public static bool IsSupportShortCode(string _unitShortCode)
	{
		if (_unitShortCode == null || _unitShortCode.Length != 2)
		{
			return false;
		}
		if (_unitShortCode[0] == 'F')
		{
			return true;
		}
		return false;
	}

	public static bool IsMedicAirforce(string _unitCode)
	{
		if (!string.IsNullOrEmpty(_unitCode) && _unitCode.Contains("F2"))
		{
			return true;
		}
		return false;
	}

	public static bool IsSpiritAirforce(string _unitCode)
	{
		if (!string.IsNullOrEmpty(_unitCode) && _unitCode.Contains("F4"))
		{
			return true;
		}
		return false;
	}

	public static WorkshopType CityTypeToWorkshop(CityType _cityType)
	{
		WorkshopType result = WorkshopType.None;
		switch (_cityType)
		{
		case CityType.Home:
			result = WorkshopType.Headquarter;
			break;
		case CityType.ArmorFactory:
			result = WorkshopType.Armor;
			break;
		case CityType.PlaneFactory:
			result = WorkshopType.Airforce;
			break;
		// Unmapped city types log an error and return WorkshopType.None; WorkshopTypeToCity
		// mirrors this with CityType.Null.
		default:
			Debug.LogError(_cityType + "  is not WorkshopType");
			break;
		}
		return result;
	}

	public static CityType WorkshopTypeToCity(WorkshopType _workshopType)
	{
		CityType result = CityType.Null;
		switch (_workshopType)
		{
		case WorkshopType.Headquarter:
			result = CityType.Home;
			break;
		case WorkshopType.Armor:
			result = CityType.ArmorFactory;
			break;
		case WorkshopType.Airforce:
			result = CityType.PlaneFactory;
			break;
		default:
			Debug.LogError(_workshopType + "  is not CityType");
			break;
		}
		return result;
	}

	public static int GetCmdLevelUpExp(int curLevel)
	{
		// Levels below 1 count as 1; at MAX_CMD_LEVEL or above there is no next level, so the
		// requirement is int.MaxValue.
		if (curLevel < 1)
		{
			curLevel = 1;
		}
		if (curLevel >= MAX_CMD_LEVEL)
		{
			return int.MaxValue;
		}
		return GetCmdMinTotalExp(curLevel + 1) - GetCmdMinTotalExp(curLevel);
	}

	public static int GetOddExp(int _curExp, int _relativeLevel)
	{
		int cmdMinTotalExp = GetCmdMinTotalExp(_relativeLevel);
		return _curExp - cmdMinTotalExp;
	}

	public static int GetCmdMinTotalExp(int curLevel)
	{
		return BasicAttrManager.instance.GetTotalCmdExpAtLevel(curLevel);
	}

	public static int GetMaxCmdExp()
	{
		return GetCmdMinTotalExp(MAX_CMD_LEVEL);
	}

	public static int GetCmdLevel(int curExp)
	{
		int result = 1;
		// Stops at the first level whose minimum total exceeds curExp and keeps the level before
		// it; with minimums 0, 100 and 250 for levels 1 to 3, 120 gives level 2.
		for (int i = 1; i <= MAX_CMD_LEVEL; i++)
		{
			if (curExp < GetCmdMinTotalExp(i))
			{
				break;
			}
			result = i;
		}
		return result;
	}

	public static int WorkshopSpeedUpDiamond(double _time)
	{
		// The (int) cast truncates, so 59.9 seconds is priced as 59.
		return Util.SccondToDiamond((int)_time);
	}

	public static int UnitUpgradeSpeedUpDiamond(double _time)
	{
		return Util.SccondToDiamond((int)_time);
	}

	public static int UnitTrainingSpeedUpDiamond(double _time)
	{
		return Util.SccondToDiamond((int)_time);
	}

	public static int CeilSecondsToMinutes(double _seconds)
	{
		// This rounds up to whole minutes: 120 seconds gives 2, 90 gives 2, 0 gives
		// 0.
		return (int)Math.Ceiling(_seconds / 60.0);
	}

	public static int ComparerUnitCode(string _c1, string _c2)
	{
		return BasicAttrManager.instance.ComparerUnitCode(_c1, _c2);
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashtable = new Hashtable(args.Length / 2);
		// An odd argument count logs an error and returns null.
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			if (args[i + 1] != null)
			{
				// Int and double values are stored as float, so Hash("x", 1) holds 1f; this
				// rewrites the caller's args array, and a repeated key makes Hashtable.Add throw.
				if (args[i + 1].GetType() == typeof(int))
				{
					int num = (int)args[i + 1];
					args[i + 1] = (float)num;
				}
				if (args[i + 1].GetType() == typeof(double))
				{
					double num2 = (double)args[i + 1];
					args[i + 1] = (float)num2;
				}
			}
			hashtable.Add(args[i], args[i + 1]);
		}
		return hashtable;
	}
}
