/*
 * Moves a set of child BombRadii markers onto a bubble and gathers the bubbles they overlap.
 * SetPosition places the group and turns checking on, the markers then refresh their overlap state
 * in their own Update, and GetNormalBombList reads those states and turns checking off. A separate
 * list of bubbles is kept through NormalBombToggle.
 */
using UnityEngine;
using System.Collections.Generic;
using Welrinor;
public class BombRadius:WelrinorSingletonScene<BombRadius>
{
    public List<Bubble> NormalBombList;
    public bool EnableCheckingForNormalBomb;
    BombRadii[] radiiList;
    public enum NormalBubbleListActions{Add,Delete,Claer};
    void Awake()
    {
        NormalBombList=new List<Bubble>();
        
    }
    void OnEnable()
    {
        
    }
    void Start()
    {
        // Markers are cached once here, so children added later are not asked by
        // GetNormalBombList.
        radiiList=GetComponentsInChildren<BombRadii>();

        
    }
    void AddBubbleToNormalbomblist(Bubble bubble)
    {
        // Adding a bubble that is already listed does nothing, so the list holds no duplicates.
        if(!NormalBombList.Contains(bubble))
            NormalBombList.Add(bubble);
    }
    void RemoveBubbleFromNormalbomblist(Bubble bubble)
    {
        if(NormalBombList.Contains(bubble))
            NormalBombList.Remove(bubble);
    }
    void ClearNormalBombList()
    {
        NormalBombList.Clear();
    }
    public void NormalBombToggle(BombRadius.NormalBubbleListActions action ,Bubble b=null)
    {
        switch(action)
        {
            case BombRadius.NormalBubbleListActions.Add:AddBubbleToNormalbomblist(b);break;
            case BombRadius.NormalBubbleListActions.Claer:ClearNormalBombList();break;
            case BombRadius.NormalBubbleListActions.Delete:RemoveBubbleFromNormalbomblist(b);break;
        }
    }


    public List<Bubble> GetNormalBombList()
    {
        List<Bubble> tmp=new List<Bubble>();
        foreach(BombRadii marker in radiiList)
        {
            if(marker.isOverLappingBubble)
            tmp.Add(marker.overLappedBubble);
        }
        ToggleRadii(false);
        return tmp;
    }

    public void SetPosition(Bubble bubble)
    {
        transform.position=bubble.transform.position;
        ToggleRadii(true);
    }
    void ToggleRadii(bool val)
    {
        EnableCheckingForNormalBomb=val;
        
    }
}
