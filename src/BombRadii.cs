/*
 * Marks one spot of a bomb's blast pattern: each frame it checks whether it sits on a board bubble
 * and swaps its child sprite between thin and thick overlays. It works under a parent BombRadius,
 * which either lets it show while the player aims a loaded bomb, or switches on a hidden check
 * whose result the parent collects. The child sprite object is hidden whenever the marker lies
 * outside the side walls.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;

public class BombRadii:MonoBehaviour
{
    
    SpriteRenderer spriteRenderer;
    public Material BubbleShine;
    Material defaultMaterioal;
    public Color BubbleShineColor;
    Color defaultColor;
    public Sprite ThinOverlay;
    public Sprite ThickOverlay;
    BombRadius bombRadius;
    public bool isOverLappingBubble{ get; private set;}
    public Bubble overLappedBubble;
    BubbleBoard bubbleBoard;
    const int RADIUS_LIMIT=4;
    void Start()
    {
        // The overlay sprite lives on the first child, so that child must exist and carry a
        // SpriteRenderer.
        spriteRenderer=transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        

        
        defaultMaterioal=spriteRenderer.material;
        defaultColor=spriteRenderer.color;
        bombRadius=GetComponentInParent<BombRadius>();
        
        bubbleBoard=GameObject.FindObjectOfType<BubbleBoard>();
        
        // Starts hidden; CheckForBoundry reactivates it once the marker is between the walls.
        spriteRenderer.gameObject.SetActive(false);
    
    }
    

    /// <summary>
    /// Set by CheckForBoundry; keeps the renderer from being turned on while the marker is outside
    /// the walls.
    /// </summary>
    bool canEnableRenderer;
    
    void Update()
    {
        if(GameplayController.Instance.gameEnded||GameplayController.Instance.gamePaused||!GameplayController.Instance.IsGameTouchActive)
            return;
        if(GameplayController.Instance._shootArrow==null||GameplayController.Instance._loadedBubble==null)
            return;
        // The overlay is shown only while aiming the arrow with a loaded bomb bubble.
        if(GameplayController.Instance._shootArrow.useBombRadius&&GameplayController.Instance._usingArrow&&GameplayController.Instance._displayingArrow&&GameplayController.Instance._loadedBubble.ID==(int)BubbleType.Bomb)
        {
            CheckForBoundry();
            if(!spriteRenderer.enabled&&canEnableRenderer)
                spriteRenderer.enabled=true;
            
            UpdateBubble();
        }
        else if(!GameplayController.Instance._shootArrow.useBombRadius&&spriteRenderer.enabled)
            spriteRenderer.enabled=false;


        // Runs even when the aiming block above has run this frame; it forces the arrow's bomb
        // flag off and hides the renderer, but still updates the overlap state for BombRadius to
        // read.
        if(bombRadius.EnableCheckingForNormalBomb)
        {
            CheckForBoundry();
            GameplayController.Instance._shootArrow.useBombRadius=false;
            if(spriteRenderer.enabled)
            spriteRenderer.enabled=false;
            UpdateBubble();
        }
        
    }
    
    void CheckForBoundry()
    {
        if(transform.position.x<GameplayController.LeftWall||transform.position.x>GameplayController.RightWall)
        {spriteRenderer.gameObject.SetActive(false);canEnableRenderer=false;}
        else{spriteRenderer.gameObject.SetActive(true);canEnableRenderer=true;}
    }
    
    void UpdateBubble()
    {
        List<Bubble> tmp=GameplayController.Instance._bubbleBoard.getBubbleList();

        for(int i=tmp.Count-1;i>=0;i--)
        {
                if(tmp[i]==null)
            continue;
            
            // Skips bubbles farther from the parent than RADIUS_LIMIT * 2 bubble radii, that is 8
            // radii.
            if(Vector3.Distance(bombRadius.transform.position,tmp[i].transform.position)>RADIUS_LIMIT*Bubble.BUBBLE_RADIUS*2 )
                continue;
            
            // A bubble within 0.01 units counts as the one under this marker and ends the scan;
            // each other in-range bubble met before it resets the state, and with no in-range
            // bubble at all the previous frame's result stays.
            if(Vector3.Distance(transform.position,tmp[i].transform.position)<0.01f )
            {
                spriteRenderer.sprite=ThickOverlay;
                spriteRenderer.color=BubbleShineColor;
                overLappedBubble=tmp[i];
                isOverLappingBubble=true;
                break;
            }
            else
            {
                isOverLappingBubble=false;
                overLappedBubble=null;
                spriteRenderer.color=defaultColor;
                spriteRenderer.sprite=ThinOverlay;
            }
        }
        
    }
    
}
