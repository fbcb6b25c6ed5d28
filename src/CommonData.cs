/*
 * Central singleton with timeline data, the eras, year-range descriptions and the collection
 * groups. It turns years into readable text: era descriptions, geologic era and period names, and
 * rounded year counts. It maps a custom timeline percentage to an era and then to a year. It also
 * forwards collection pick-ups and group linking to every CollectionGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CommonData : Singleton<CommonData>
{
	public long timeLineStart;

	public long timeLeinEnd;

	public List<Era> eras = new List<Era>();

	public List<EarthInfoAssotiation> EraDescription;

	[TextArea(3, 24)]
	public string EraDescriptionNoInfo;

	public List<CollectionGroup> collections;

	public string currentCollectionName;

	public CommonData()
	{
	}

	/// <summary>
	/// Each era is initialised once here, before the percent lookups below use it.
	/// </summary>
	public void Awake()
	{
		foreach (Era era in this.eras)
		{
			era.InitEra();
		}
	}

	/// <summary>
	/// Returns the match from the first group in list order; later groups with the same name are
	/// ignored.
	/// </summary>
	public CollectionItem FindCollectionItem(string itemName)
	{
		CollectionItem collectionItem;
		foreach (CollectionGroup collection in this.collections)
		{
			collectionItem = collection.FindItem(itemName);
			if (collectionItem != null)
			{
				return collectionItem;
			}
		}
		return null;
	}

	public static string GetEraDescription(long year)
	{
		return CommonData.GetEraDescriptionByYear(year, true);
	}

	/// <summary>
	/// Both range ends are exclusive: with Range (100, 200), year 100 finds nothing and 150
	/// matches. The first matching entry wins. When nothing matches, useNoInfo is set and the
	/// fallback text is non-empty, the fallback is returned; otherwise the result is null.
	/// </summary>
	public static string GetEraDescriptionByYear(long year, bool useNoInfo)
	{
		EarthInfoAssotiation found = null;
		foreach (EarthInfoAssotiation description in Singleton<CommonData>.inst.EraDescription)
		{
			if (year <= description.Range.x || year >= description.Range.y)
			{
				continue;
			}
			found = description;
			break;
		}
		if (useNoInfo && found == null && Singleton<CommonData>.inst.EraDescriptionNoInfo != null && Singleton<CommonData>.inst.EraDescriptionNoInfo != string.Empty)
		{
			found = new EarthInfoAssotiation()
			{
				Info = Singleton<CommonData>.inst.EraDescriptionNoInfo
			};
		}
		return (found != null ? found.Info : null);
	}

	/// <summary>
	/// Each scale below is sorted by ascending start year. The scan keeps the last step that starts
	/// before the given year.
	/// </summary>
	public static string GetEraNameByYear(long year, bool fullname)
	{
		CommonData.HronoStep[] eraSteps = new CommonData.HronoStep[] { new CommonData.HronoStep()
		{
			Name = "Катархей",
			Year = -4600000000,
			Color = 1077936256
		}, new CommonData.HronoStep()
		{
			Name = "Архей",
			Year = -4000000000,
			Color = 1082303231
		}, new CommonData.HronoStep()
		{
			Name = "Протерозой",
			Year = -2500000000,
			Color = 1090518784
		}, new CommonData.HronoStep()
		{
			Name = "Палеозой",
			Year = -535000000,
			Color = 1090490769
		}, new CommonData.HronoStep()
		{
			Name = "Мезозой",
			Year = -251000000,
			Color = 1090490769
		}, new CommonData.HronoStep()
		{
			Name = "Кайнозой",
			Year = -65000000,
			Color = 1090490769
		} };
		CommonData.HronoStep[] periodSteps = new CommonData.HronoStep[] { new CommonData.HronoStep()
		{
			Name = "Кембрий",
			Year = -535000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Ордовик",
			Year = -490000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Силур",
			Year = -443000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Девон",
			Year = -418000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Каменноугольный",
			Year = -360000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Каменноугольный",
			Year = -318000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Пермь",
			Year = -295000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Триас",
			Year = -251000000,
			Color = 1090468111
		}, new CommonData.HronoStep()
		{
			Name = "Юра",
			Year = -200000000,
			Color = 1090468111
		}, new CommonData.HronoStep()
		{
			Name = "Мел",
			Year = -145000000,
			Color = 1090468111
		}, new CommonData.HronoStep()
		{
			Name = "Палеоген",
			Year = -66000000,
			Color = 1090455109
		}, new CommonData.HronoStep()
		{
			Name = "Неоген",
			Year = -23000000,
			Color = 1090455109
		}, new CommonData.HronoStep()
		{
			Name = "Четвертичный",
			Year = -1800000,
			Color = 1090455109
		} };
		// Scales are checked in order, eras first and then periods.
		CommonData.HronoStep[][] scales = new CommonData.HronoStep[][] { eraSteps, periodSteps };
		string result = string.Empty;
		for (int i = 0; i < scales.Length; i++)
		{
			CommonData.HronoStep[] steps = scales[i];
			string stepName = string.Empty;
			int j = 0;
			while (j < steps.Length)
			{
				// Strict comparison, so a year equal to a start still belongs to the previous
				// step. For example, -100000000 gives Мезозой and then Мел.
				if (steps[j].Year < year)
				{
					stepName = steps[j].Name;
				}
				j++;
			}
			if (stepName != string.Empty)
			{
				// With fullname the matches are joined with ", ", as in "Мезозой, Мел". Without it
				// the period overwrites the era. A year at or before the earliest start gives an
				// empty string.
				result = (!fullname ? stepName : result + (result != string.Empty ? ", " : string.Empty) + stepName);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first era that claims the percentage, or null if none does.
	/// </summary>
	public Era GetEraByCustomPercent(float percent)
	{
		return this.eras.FirstOrDefault<Era>((Era x) => x.CustomPersentBelongToEra(percent));
	}

	/// <summary>
	/// Negative years count back from now and get the " назад" suffix.
	/// </summary>
	public string GetTextYear(long year)
	{
		double rounded;
		string suffix = string.Empty;
		if (year < 0)
		{
			year = -year;
			suffix = " назад";
		}
		long billion = 1000000000;
		long million = 1000000;
		if (year >= billion)
		{
			// The division is done in float and then rounded to one decimal, so -2500000000 gives
			// "<b>2.5</b> млрд. лет назад".
			rounded = Math.Round((float)year / (float)billion, 1);
			return "<b>" + rounded + "</b> млрд. лет" + suffix;
		}
		if (year < billion && year >= million)
		{
			// Millions keep two decimals, so 65000000 gives 65 and 1800000 gives 1.8.
			rounded = Math.Round((float)year / (float)million, 2);
			return "<b>" + rounded + "</b> млн. лет" + suffix;
		}
		if (year < million && year >= 1000)
		{
			// Integer division truncates: 12500 shows as 12.
			return "<b>" + year / 1000 + "</b> тыc. лет" + suffix;
		}
		return "<b>" + year + "</b> лет" + suffix;
	}

	public long GetYearByCustomPersent(float percent)
	{
		Era eraByCustomPercent = this.GetEraByCustomPercent(percent);
		// Falls back to year 0 when no era matches the percentage.
		return (eraByCustomPercent != null ? eraByCustomPercent.GetTimeByCustomPercent(percent) : 0);
	}

	/// <summary>
	/// Passes the name to every group, so same-named items in several groups are all incremented.
	/// </summary>
	public void PickUpCollectionItem(string itemName)
	{
		using (List<CollectionGroup>.Enumerator enumerator = this.collections.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.PickUpItem(itemName);
			}
		}
	}

	/// <summary>
	/// Links every item to its group; CollectionItem.getGroup calls this on demand.
	/// </summary>
	public void SetupItemGroups()
	{
		using (List<CollectionGroup>.Enumerator enumerator = this.collections.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.SetupItems();
			}
		}
	}

	/// <summary>
	/// One entry of a time scale: display name, start year and a packed colour value.
	/// </summary>
	private struct HronoStep
	{
		public string Name;

		public long Year;

		public int Color;
	}
}
