/*
 * Keeps each pony's shop state, in memory and in PlayerPrefs: for each pony and category, the
 * selected item and which items are owned. CreateInstance picks one of two constructors, which
 * builds all four ponies' six categories from saved strings via FormCategoryData or from defaults.
 * GetInstance returns the last instance created, or null before any exists. SetCategoryData writes
 * back in the format FormCategoryData parses.
 */
using UnityEngine;
using System;

public struct PonyItems
{
	public int horn;
	public int hair;
	public int wings;
	public int bracelet;
	public int horseshoe;

	public PonyItems(int horn = 0, int hair = 0, int wings = 0, int bracelet = 0, int horseshoe = 0)
	{
		this.horn = horn;
		this.hair = hair;
		this.wings = wings;
		this.bracelet = bracelet;
		this.horseshoe = horseshoe;
	}
}

public static class ShopConstants
{
	public static int m_PlayerCount = 4;
	public static float m_ItemButtonHeight = 205f;
	public static int m_CategoriesCount = 6;
}

[System.Serializable]
public class PonyShopCategory
{
	public int m_SelectedID = 0;
	//shop counts
	public bool[] m_Owned;

	public PonyShopCategory()
	{
		
	}

	/// <summary>
	/// count must be at least 1, because item 0 is always marked owned.
	/// </summary>
	public PonyShopCategory(int count)
	{
		//set defaults (zero item always unlocked)		
		m_Owned = new bool[count];
        m_Owned[0] = true;

		//DEBUG: UNLOCK ALL
        if (Registry.pilnas == "taip")
        {
            for (int i = 1; i < m_Owned.Length; i++)
                m_Owned[i] = true;
        }
	}
}

[System.Serializable]
public class PonyShopItems
{
	/// <summary>
	/// Slots start null; both manager constructors fill every one.
	/// </summary>
	public PonyShopCategory[] m_Categories = new PonyShopCategory[ShopConstants.m_CategoriesCount];
}                                       

public class DressUpManagerRemake
{    
    private static DressUpManagerRemake instance = null;
	/// <summary>
	/// One PonyShopItems per player slot, indexed by pony ID.
	/// </summary>
	private PonyShopItems[] m_PonyShopItems = new PonyShopItems[ShopConstants.m_PlayerCount];


	/// <summary>
	/// counts gives the item count for each category and needs at least six entries; saved flags
	/// are padded with false or cut to those counts.
	/// </summary>
	public DressUpManagerRemake(int[] counts)
	{
		//iteracija per visus ponius
		for(int i = 0; i < m_PonyShopItems.Length; i++)
		{
			m_PonyShopItems[i] = new PonyShopItems();
			//Iteravimas is kiekvienas pony per shopo spalvas
			for(int j = 0; j < ShopConstants.m_CategoriesCount; j++)
			{
				if(PlayerPrefs.HasKey("Pony_" + i + "_Category_" + j))
					m_PonyShopItems[i].m_Categories[j] = FormCategoryData(i, j, counts[j]);
				else
					m_PonyShopItems[i].m_Categories[j] = new PonyShopCategory(counts[j]);
			}
		}
	}

    public DressUpManagerRemake()
    {
        //iteracija per visus ponius
        for (int i = 0; i < m_PonyShopItems.Length; i++)
        {
            m_PonyShopItems[i] = new PonyShopItems();
            //Iteravimas is kiekvienas pony per shopo spalvas
            for (int j = 0; j < ShopConstants.m_CategoriesCount; j++)
            {
                if (PlayerPrefs.HasKey("Pony_" + i + "_Category_" + j))
                {
                    string[] stringas = PlayerPrefs.GetString("Pony_" + i + "_Category_" + j).Split('_');
                    // A saved string has three fields before the flags, so
                    // "SELECTED_2_OWNED_1_0_1" gives a length of 3.
                    m_PonyShopItems[i].m_Categories[j] = FormCategoryData(i, j, stringas.Length - 3);
                } 
                else
                    m_PonyShopItems[i].m_Categories[j] = new PonyShopCategory(1);
            }
        }
    }

    public static void CreateInstance(int[] counts)
    {
        instance = new DressUpManagerRemake(counts);
    }

    public static void CreateInstance()
    {
        instance = new DressUpManagerRemake();
    }

    public static DressUpManagerRemake GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Parses one saved string: split[1] is the selected ID and the owned flags start at split[3].
    /// Flags missing past the end become false and extra ones are ignored, so length alone decides
    /// the array size.
    /// </summary>
    public PonyShopCategory FormCategoryData(int PonyID, int CategoryID, int length)
    {
        PonyShopCategory cat = new PonyShopCategory();
        string data = PlayerPrefs.GetString("Pony_" + PonyID + "_Category_" + CategoryID);
        string[] split = data.Split('_');
        cat.m_SelectedID = int.Parse(split[1]);
        cat.m_Owned = new bool[length];
        for (int i = 0; i < length; i++)
        {
            if (i + 3 >= split.Length)
            {
                cat.m_Owned[i] = false;
                Debug.Log(cat.m_Owned[i]);
            }
            else
            {
                cat.m_Owned[i] = 1 == int.Parse(split[i + 3]);
            }
            if (Registry.pilnas == "taip")
            {
                cat.m_Owned[i] = true;
            }
        }
        return cat;
    }

	/// <summary>
	/// Returns the stored object itself, so edits change the in-memory state but reach PlayerPrefs
	/// only through SetCategoryData.
	/// </summary>
	public PonyShopCategory GetCategoryData(int PonyID, int CategoryID)
	{
		return m_PonyShopItems[PonyID].m_Categories[CategoryID];
	}
	
	public int GetSelectedItem(int PonyID, int CategoryID)
	{
		return m_PonyShopItems[PonyID].m_Categories[CategoryID].m_SelectedID;
	}
	
	/// <summary>
	/// Replaces the category and saves it as "SELECTED_&lt;id&gt;_OWNED" plus "_1" or "_0" per
	/// item. Selected 2 with owned true, false, true becomes "SELECTED_2_OWNED_1_0_1".
	/// </summary>
	public void SetCategoryData(int PonyID, int CategoryID, PonyShopCategory Category)
	{
		m_PonyShopItems[PonyID].m_Categories[CategoryID] = Category;
        string combined = string.Empty;
        combined += "SELECTED_";
        combined += Category.m_SelectedID.ToString();
        combined += "_OWNED";
        for (int i = 0; i < Category.m_Owned.Length; i++)
        {
            combined += "_" + (Category.m_Owned[i] ? 1 : 0).ToString();
        }
        PlayerPrefs.SetString("Pony_" + PonyID + "_Category_" + CategoryID, combined);
	}
}
