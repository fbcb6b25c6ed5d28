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

	public void Awake()
	{
		foreach (Era era in this.eras)
		{
			era.InitEra();
		}
	}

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

	public static string GetEraDescriptionByYear(long year, bool useNoInfo)
	{
		EarthInfoAssotiation earthInfoAssotiation = null;
		foreach (EarthInfoAssotiation earthInfoAssotiation1 in Singleton<CommonData>.inst.EraDescription)
		{
			if ((float)year <= earthInfoAssotiation1.Range.x || (float)year >= earthInfoAssotiation1.Range.y)
			{
				continue;
			}
			earthInfoAssotiation = earthInfoAssotiation1;
			break;
		}
		if (useNoInfo && earthInfoAssotiation == null && Singleton<CommonData>.inst.EraDescriptionNoInfo != null && Singleton<CommonData>.inst.EraDescriptionNoInfo != string.Empty)
		{
			earthInfoAssotiation = new EarthInfoAssotiation()
			{
				Info = Singleton<CommonData>.inst.EraDescriptionNoInfo
			};
		}
		return (earthInfoAssotiation != null ? earthInfoAssotiation.Info : null);
	}

	public static string GetEraNameByYear(long year, bool fullname)
	{
		CommonData.HronoStep[] hronoStepArray1 = new CommonData.HronoStep[] { new CommonData.HronoStep()
		{
			Name = "Катархей",
			Year = (long)-4600000000,
			Color = 1077936256
		}, new CommonData.HronoStep()
		{
			Name = "Архей",
			Year = (long)-4000000000,
			Color = 1082303231
		}, new CommonData.HronoStep()
		{
			Name = "Протерозой",
			Year = (long)-2500000000,
			Color = 1090518784
		}, new CommonData.HronoStep()
		{
			Name = "Палеозой",
			Year = (long)-535000000,
			Color = 1090490769
		}, new CommonData.HronoStep()
		{
			Name = "Мезозой",
			Year = (long)-251000000,
			Color = 1090490769
		}, new CommonData.HronoStep()
		{
			Name = "Кайнозой",
			Year = (long)-65000000,
			Color = 1090490769
		} };
		CommonData.HronoStep[] hronoStepArray2 = new CommonData.HronoStep[] { new CommonData.HronoStep()
		{
			Name = "Кембрий",
			Year = (long)-535000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Ордовик",
			Year = (long)-490000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Силур",
			Year = (long)-443000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Девон",
			Year = (long)-418000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Каменноугольный",
			Year = (long)-360000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Каменноугольный",
			Year = (long)-318000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Пермь",
			Year = (long)-295000000,
			Color = 1090490944
		}, new CommonData.HronoStep()
		{
			Name = "Триас",
			Year = (long)-251000000,
			Color = 1090468111
		}, new CommonData.HronoStep()
		{
			Name = "Юра",
			Year = (long)-200000000,
			Color = 1090468111
		}, new CommonData.HronoStep()
		{
			Name = "Мел",
			Year = (long)-145000000,
			Color = 1090468111
		}, new CommonData.HronoStep()
		{
			Name = "Палеоген",
			Year = (long)-66000000,
			Color = 1090455109
		}, new CommonData.HronoStep()
		{
			Name = "Неоген",
			Year = (long)-23000000,
			Color = 1090455109
		}, new CommonData.HronoStep()
		{
			Name = "Четвертичный",
			Year = (long)-1800000,
			Color = 1090455109
		} };
		CommonData.HronoStep[][] hronoStepArray3 = new CommonData.HronoStep[][] { hronoStepArray1, hronoStepArray2 };
		string empty = string.Empty;
		for (int i = 0; i < (int)hronoStepArray3.Length; i++)
		{
			CommonData.HronoStep[] hronoStepArray4 = hronoStepArray3[i];
			string empty1 = string.Empty;
			int num = 0;
			while (num < (int)hronoStepArray4.Length)
			{
				if (hronoStepArray4[num].Year < year)
				{
					empty1 = hronoStepArray4[num].Name;
				}
				num++;
			}
			if (empty1 != string.Empty)
			{
				empty = (!fullname ? empty1 : string.Concat(empty, (empty != string.Empty ? ", " : string.Empty), empty1));
			}
		}
		return empty;
	}

	public Era GetEraByCustomPercent(float percent)
	{
		Era era = this.eras.FirstOrDefault<Era>((Era x) => x.CustomPersentBelongToEra(percent));
		return era;
	}

	public string GetTextYear(long year)
	{
		double num;
		string str = string.Empty;
		if (year < (long)0)
		{
			year = -year;
			str = " назад";
		}
		long num1 = (long)1000000000;
		long num2 = (long)1000000;
		if (year >= num1)
		{
			num = Math.Round((double)((float)year / (float)num1), 1);
			return string.Concat(new object[] { "<b>", num, "</b> млрд. лет", str });
		}
		if (year < num1 && year >= num2)
		{
			num = Math.Round((double)((float)year / (float)num2), 2);
			return string.Concat(new object[] { "<b>", num, "</b> млн. лет", str });
		}
		if (year < num2 && year >= (long)1000)
		{
			return string.Concat(new object[] { "<b>", year / (long)1000, "</b> тыc. лет", str });
		}
		return string.Concat(new object[] { "<b>", year, "</b> лет", str });
	}

	public long GetYearByCustomPersent(float percent)
	{
		Era eraByCustomPercent = this.GetEraByCustomPercent(percent);
		return (eraByCustomPercent != null ? eraByCustomPercent.GetTimeByCustomPercent(percent) : (long)0);
	}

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

	private struct HronoStep
	{
		public string Name;

		public long Year;

		public int Color;
	}
}
