/*
 * Treats an elixir as a plant that has a recipe of plants, three slots by default, and checks a
 * chosen trio of plants against that recipe.
 */
using UnityEngine;

[CreateAssetMenu]
public class ElixirData : PlantData
{
    public PlantData[] recipe = new PlantData[3];
    public ItemData recipeItem;

    public bool plantsShouldBeConsideredIdentified;

    /// <summary>
    /// Succeeds only when the three plants are pairwise different and each one is in the recipe.
    /// Order does not matter, so any arrangement of three distinct recipe plants passes.
    /// </summary>
    public bool RecipeIsCorrect(PlantData plant1, PlantData plant2, PlantData plant3)
    {
        if (plant1 != plant2 && plant1 != plant3 && plant2 != plant3)
        {
            if (PlantIsInRecipe(plant1) && PlantIsInRecipe(plant2) && PlantIsInRecipe(plant3))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts distinct recipe plants, so a repeat is not counted twice. For example, (A, A, B) with
    /// A and B in the recipe gives 2.
    /// </summary>
    int CorrectPlants(PlantData plant1, PlantData plant2, PlantData plant3)
    {
        int i = 0;
        if (PlantIsInRecipe(plant1)) i++;
        if (plant2 != plant1 && PlantIsInRecipe(plant2)) i++;
        if (plant3 != plant1 && plant3 != plant2 && PlantIsInRecipe(plant3)) i++;
        return i;
    }

    bool PlantIsInRecipe(PlantData plantData)
    {
        for (int i = 0; i < recipe.Length; i++)
        {
            if (recipe[i] == plantData)
            {
                return true;
            }
        }
        return false;
    }
}
