/*
 * Keeps the card collection in PlayerPrefs behind a singleton created on first use: thirty
 * placed-card slots under CardSlot_00 to CardSlot_29, with 99 meaning empty, and held temporary
 * cards under contiguous TempCard_NN keys. Each change writes the matching key and the in-memory
 * list together so the two stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardSaving
{

    List<int> m_CardIDs = new List<int>();
    List<int> m_HoldingCardIDs = new List<int>();

    public CardSaving()
	{       
		for (int i = 0; i < 30; ++i)
		{
			// Missing slots are filled with 99 and written back, so every slot key exists after
			// the first run.
			m_CardIDs.Add(99);
			if (PlayerPrefs.HasKey("CardSlot_" + i.ToString("00")))
			       m_CardIDs[i] = PlayerPrefs.GetInt("CardSlot_" + i.ToString("00"));
			else PlayerPrefs.SetInt("CardSlot_" + i.ToString("00"), m_CardIDs[i]);
		}
		
		int n = 0;
		// Loading stops at the first missing key, so held cards must be stored without gaps from
		// TempCard_00.
		while(PlayerPrefs.HasKey("TempCard_" + n.ToString("00")))
		{
			m_HoldingCardIDs.Add(PlayerPrefs.GetInt("TempCard_" + n.ToString("00")));
			++n;
		}
	}

    private static CardSaving instance = null;

    public static void CreateInstance()
    {
              instance = new CardSaving();
    }

    public static CardSaving GetInstance() 
    {
        if (instance == null) { CreateInstance(); }
        return instance; 
    }


    public int GetCardID(int slot) { return m_CardIDs[slot]; }
	
	public void SetCardID(int slot, int cardID)
	{
        Debug.Log("Set card" + slot + " " + cardID);
        PlayerPrefs.SetInt("CardSlot_" + slot.ToString("00"), cardID);
		m_CardIDs[slot] = cardID;
	}
	
	public bool AddTempCard(int cardID)
	{
        Debug.Log("AddTempCard cardid");
        // A card already in a slot or already held is rejected; a new one is stored at the key
        // after the last.
        if (!(m_CardIDs.Contains(cardID) || m_HoldingCardIDs.Contains(cardID)))
		{
			PlayerPrefs.SetInt("TempCard_" + m_HoldingCardIDs.Count.ToString("00"), cardID);
            FlurryStats.Instance.LogEvent("Card_Album", "Unlock", (cardID + 1).ToString(), false);
            m_HoldingCardIDs.Add(cardID);
			return true;
		}
        return false;
	}
	
	public int RandomCardId()
	{
		// Returns the lowest id from 0 to 29 that is neither placed nor held, or -1 when all are
		// taken.
		for (int i = 0; i < 30; ++i)
		{
			if (!(m_CardIDs.Contains(i) || m_HoldingCardIDs.Contains(i)))
				return i;
		}
		return -1;
	}
	
	public int GetLastTempCard()
	{
		if (m_HoldingCardIDs.Count > 0)
		{
			// Reads TempCard_00, the earliest held card, or 99 when none is held.
			if (PlayerPrefs.HasKey("TempCard_00"))
				return PlayerPrefs.GetInt("TempCard_00");
			else return 99;
		}
		else return 99;
	}
	
	public int GetTempCardLength() { return m_HoldingCardIDs.Count; }
	/// <summary>
	/// Returns the live list, so changes made by a caller bypass PlayerPrefs.
	/// </summary>
	public List<int> GetAllTempCardIDs() { return m_HoldingCardIDs; }
	public int GetTempCardID(int index) { return m_HoldingCardIDs[index]; }
	
	public void ReleaseLastTempCard()
	{
		if (m_HoldingCardIDs.Count > 0)
		{
			// Removes the first held card by copying each key down one: holding 5, 8, 12 gives 8,
			// 12, 12, then the top key and last entry go, leaving 8, 12.
			for (int i = 0; i < m_HoldingCardIDs.Count - 1; ++i)
			{
				if (PlayerPrefs.HasKey("TempCard_" + (i + 1).ToString("00")))
				{
					int storedID = PlayerPrefs.GetInt("TempCard_" + (i + 1).ToString("00"));				
					PlayerPrefs.SetInt("TempCard_" + i.ToString("00"), storedID);
					m_HoldingCardIDs[i] = m_HoldingCardIDs[i + 1];
				}
			}
			PlayerPrefs.DeleteKey("TempCard_" + (m_HoldingCardIDs.Count - 1).ToString("00"));
			m_HoldingCardIDs.RemoveAt(m_HoldingCardIDs.Count - 1);
		}
        Debug.Log("ReleaseLastTempCard");
    }
	
	/// <summary>
	/// The list entry at index is removed and the keys above it are renumbered down one, so the
	/// stored keys stay contiguous for the loader in the constructor.
	/// </summary>
	public void ReleaseTempCard(int index)
	{
		if (PlayerPrefs.HasKey("TempCard_" + index.ToString("00")))
		{		
			PlayerPrefs.DeleteKey("TempCard_" + index.ToString("00"));
			m_HoldingCardIDs.RemoveAt(index);
			for (int i = index; i < m_HoldingCardIDs.Count; ++i)
				PlayerPrefs.SetInt("TempCard_" + i.ToString("00"), m_HoldingCardIDs[i]);
			PlayerPrefs.DeleteKey("TempCard_" + m_HoldingCardIDs.Count.ToString("00"));
		}
        Debug.Log("ReleaseTempCard(index)");
    }
}
