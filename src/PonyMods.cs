/*
 * Holds a fixed catalog of pony cosmetic items, grouped by category, behind a lazily created
 * shared instance. The constructor builds a two-level dictionary that maps a category key to item
 * keys and each item key to a PonyMod. GetMods returns that same dictionary object. Any change a
 * caller makes to it is therefore seen by every other caller of the same instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A value record for one item: its key, the category it belongs to, and the name of its button
/// texture.
/// </summary>
public struct PonyMod
{
	public string name;
	public string category;
	public string buttonTexture;
	
	public PonyMod(string name, string category, string buttonTexture)
	{
		this.name = name;
		this.category = category;
		this.buttonTexture = buttonTexture;
	}
}

public class PonyMods
{
    static PonyMods instance = null;
    /// <summary>
    /// The first read creates the instance and later reads return it. The constructor is public, so
    /// separate instances can still be made with new.
    /// </summary>
    public static PonyMods Instanse
    {
        get
        {
            if (instance == null)
            {
                instance = new PonyMods();
            }
            return instance;
        }
    }

    public PonyMods()
    {
        // Five categories of three items each. Every item's name and category repeat its own
        // dictionary keys, so the struct fields and the lookup path agree.
        ponyMods = new Dictionary<string, Dictionary<string, PonyMod>> {
		{
				"horns", new Dictionary<string, PonyMod>(){
					{"horn1", new PonyMod("horn1", "horns", "item-horn-1")},
					{"horn2", new PonyMod("horn2", "horns", "item-horn-2")},
					{"horn3", new PonyMod("horn3", "horns", "item-horn-3")}
				}
			},
			{
				"tails", new Dictionary<string, PonyMod>(){
					{"tail1",  new PonyMod("tail1",  "tails", "icon-hair-01")},
					{"tail2", new PonyMod("tail2", "tails", "icon-hair-02")},
					{"tail3", new PonyMod("tail3", "tails", "icon-hair-03")}
				}
			},
			{
				"necklaces", new Dictionary<string, PonyMod>(){
					{"necklace1", new PonyMod("necklace1", "necklaces", "icon-gem-01")},
					{"necklace2", new PonyMod("necklace2", "necklaces", "icon-gem-02")},
					{"necklace3", new PonyMod("necklace3", "necklaces", "icon-gem-03")}
				}
			},
			{
				"horseshoes", new Dictionary<string, PonyMod>(){
					{"horseshoe1", new PonyMod("horseshoe1", "horseshoes", "item-horseshoe-1")},
					{"horseshoe2", new PonyMod("horseshoe2", "horseshoes", "item-horseshoe-2")},
					{"horseshoe3", new PonyMod("horseshoe3", "horseshoes", "item-horseshoe-3")}
				}
			},
			{
				"wings", new Dictionary<string, PonyMod>(){
					{"wings1", new PonyMod("wings1", "wings", "icon-wings-01")},
					{"wings2", new PonyMod("wings2", "wings", "icon-wings-02")},
					{"wings3", new PonyMod("wings3", "wings", "icon-wings-03")}
				}
			}
		};

    }

    public Dictionary<string, Dictionary<string, PonyMod>> GetMods()
    {
        return ponyMods;
    }

    private Dictionary<string, Dictionary<string, PonyMod>> ponyMods;
}
