/*
 * Serializable records for saved data: pending rewards, a two-float vector, saved plants and saved
 * desk items. MyVec2 stores coordinates as plain public fields. ItemIDComparer treats desk items
 * as equal by ID alone, so any collection using it merges items that share an ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    [Serializable]
    public class PendingRewards
    {
        public bool unlockLab;
        public List<int> deskItemIDs = new List<int>();
        public List<int> plantIDs = new List<int>();
        public List<int> pageIDs = new List<int>();
        public List<NamedTrigger> triggersToSet = new List<NamedTrigger>();
    }

    [Serializable]
    public class MyVec2
    {
        public float x;
        public float y;

        public MyVec2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public MyVec2(Vector2 vec)
        {
            x = vec.x;
            y = vec.y;
        }
    }

    [Serializable]
    public class SavedPlant
    {
        public int ID;
        public MyVec2 localShelfPos;
        public int shelfID;
        public string label;
        public int labelColour;
        public bool identified;

        public SavedPlant(int ID)
        {
            this.ID = ID;
            localShelfPos = new MyVec2(0, 0);
            // -1 means the plant is on no shelf; AddSavedPlant skips shelf placement for negative
            // values.
            shelfID = -1;
            label = "";
            identified = false;
        }

        public void SetLabel(string _labelText, int _labelColour)
        {
            label = _labelText;
            labelColour = _labelColour;
        }

        
    }

    [Serializable]
    public class SavedDeskItem
    {
        public int ID;
        public MyVec2 localPos;
        public int parentID;

        public SavedDeskItem(int ID)
        {
            this.ID = ID;
            localPos = new MyVec2(0, 0);
            parentID = 0;
        }
    }

    public class ItemIDComparer : IEqualityComparer<SavedDeskItem>
    {

        public bool Equals(SavedDeskItem x, SavedDeskItem y)
        {
            // Position and parentID are ignored. GetHashCode agrees with this, since it hashes
            // only the ID.
            if(x.ID == y.ID) return true;

            return false;
        }

        public int GetHashCode(SavedDeskItem obj)
        {
            return obj.ID.GetHashCode();
        }
    }
