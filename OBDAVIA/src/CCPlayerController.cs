/*
 * Reads one player's actions every frame and turns them into calls on that player. While the game
 * is not paused and the player has spawned, it drives jump, shooting, overlays, quick restart and
 * movement. Otherwise the move stick acts as menu navigation, reporting single up or down presses
 * to the registered listener. InitValues must run after inputDevice is set and before the first
 * Update, because it builds the action set from that device.
 */
using UnityEngine;
using InControl;
using System;
using System.Collections.Generic;

public class CCPlayerController : MonoBehaviour {

    private CCPlayerActions playerActions;

    [HideInInspector]
    public CCPlayer player;
    [HideInInspector]
    public InputDevice inputDevice;

    /// <summary>
    /// These latch each axis so a held stick produces one navigation press. A latch is cleared when
    /// that axis falls back below 0.5 in magnitude.
    /// </summary>
    private bool xAchsisWasPressed = false;
    private bool yAchsisWasPressed = false;

    /// <summary>
    /// Holds at most one listener, because RegisterInputListener clears the list before adding.
    /// </summary>
    private List<CCPlayerInputListener> playerInputListenerList = new List<CCPlayerInputListener>();
     
    public void InitValues()
    {
        playerActions = new CCPlayerActions(inputDevice);
    }

    public void UpdateBindings() {
        playerActions.LoadBindingsFromPlayerPrefs ();
    }
	
	// Update is called once per frame
    void Update()
    {
        // Logs every frame while either reference is missing.
        if(player == null || inputDevice == null) {
            Debug.LogError("Player Or InputDevice ar NULL");
            return;
        }

        if (!CCGameManager.GetInstance().paused && player.spawned)
        {
            //Jump
            if (playerActions.jump.WasPressed)
            {
                player.Jump();
            }
            if (playerActions.jump.WasReleased)
            {
                player.JumpRelease();
            }

            //Shoot
			if(playerActions.fire.IsPressed) {
				// Shoot runs on every frame the button is held and ShootRelease on every frame it
				// is not, not only on changes.
				player.Shoot();
			} else {
                player.ShootRelease();
			}

			//skinSelect
            if (playerActions.skinSelect.WasPressed && !CCGameManager.GetInstance().paused)
			{

                // NORMAL opens the skin overlay and DEATHMATCH opens the multiplayer overlay. Any
                // other mode does nothing.
                if (CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.NORMAL) {
                    CCGuiManager.GetInstance().OpenSkinOverlay();
                } 
                if (CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.DEATHMATCH) {
                    CCGuiManager.GetInstance().OpenMultiplayerOverlay();
                } 
			}

            //menu
			if(playerActions.menu.WasPressed && !CCGameManager.GetInstance().paused) 
			{
                if (CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.NORMAL) {
                    CCGuiManager.GetInstance().OpenMissionOverlay();
                }
                if (CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.DEATHMATCH) {
                    CCGuiManager.GetInstance().OpenMultiplayerOverlay();
                }
			}

            //RestartQuick
            if (playerActions.restartQuick.WasPressed) 
            {
                CCGameManager.GetInstance().Restart();
            }

            //Move
			PlayerMoveX(playerActions.move.X);
			// Vertical input is used only to drop through one-way platforms.
			PlayerMoveY(playerActions.move.Y);
		} else {

            //Move
            if (playerActions.move.WasReleased)
            {
                // Clears both latches when the stick returns to rest, including a return to
                // exactly zero, which the range checks in MoveTwoAxis skip.
                ReleaseMove();
            }
            MoveTwoAxis(playerActions.move);
        }
    }

    /// <summary>
    /// Turns the axis into digital movement with a 0.2 dead zone, so 0.5 gives 1, -0.1 gives 0 and
    /// -0.3 gives -1.
    /// </summary>
    private void PlayerMoveX(float x)
    {
        float moveX = 0f;
        if (x > 0.2f)  {
            moveX = 1f;
        } else if (x < -0.2f) { 
            moveX = -1;
        }

        player.Move(moveX);
    }

    /// <summary>
    /// Only a push below -0.6 counts; pushing up does nothing here.
    /// </summary>
    private void PlayerMoveY(float y)
    {
        if (y < -0.6f) {
            player.PassThroughOneWayPlatform();
        }
    }

    /// <summary>
    /// Replaces any listener registered before.
    /// </summary>
    public void RegisterInputListener(CCPlayerInputListener listener)
    {
        playerInputListenerList.Clear();
        playerInputListenerList.Add(listener);
    }

    private void UpWasPressed()
    {
        foreach(var listener in playerInputListenerList) {
            listener.UpWasPressed(player);
        }
    }

    private void DownWasPressed()
    {
        foreach(var listener in playerInputListenerList) {
            listener.DownWasPressed(player);
        }
    }

    /// <summary>
    /// Horizontal presses are latched, but they reach no listener.
    /// </summary>
    private void RightWasPressed()
    {
    }

    private void LeftWasPressed()
    {
    }

    /// <summary>
    /// Example: Y goes from 0 to 0.8 with X at 0. Then tempX is below 0.5 and tempY is above it, so
    /// Y latches and UpWasPressed fires once. Holding at 0.8 fires nothing more. Dropping to 0.3
    /// releases the latch, so the next push fires again. A diagonal with both axes above 0.5 fires
    /// neither direction.
    /// </summary>
    private void MoveTwoAxis(PlayerTwoAxisAction move)
    {          
        float tempX = Math.Abs(move.X);
        float tempY = Math.Abs(move.Y);

        if (yAchsisWasPressed) {
            if ((0 < move.Y && move.Y < 0.5)||
                (0 > move.Y && move.Y > -0.5)) {
                ReleaseMove();
            }
        }

        if (xAchsisWasPressed) {
            if ((0 < move.X && move.X < 0.5)||
                (0 > move.X && move.X > -0.5)) {
                ReleaseMove();
            }
        }

        if (tempX < 0.5 && tempY > 0.5 && !yAchsisWasPressed) {
            yAchsisWasPressed = true;

            if (move.Y > 0) {
                UpWasPressed();
            }

            if (move.Y < 0) {
                DownWasPressed();
            }
        }
            
        if (tempY < 0.5 && tempX > 0.5 && !xAchsisWasPressed) {
            xAchsisWasPressed = true;

            if (move.X > 0) {
                RightWasPressed();
            }

            if (move.X < 0) {
                LeftWasPressed();
            }
        }
    }

    /// <summary>
    /// Clears both latches together, so releasing one axis also re-arms the other.
    /// </summary>
    private void ReleaseMove()
    {
        if (yAchsisWasPressed) {
            yAchsisWasPressed = false;
        }

        if (xAchsisWasPressed) {
            xAchsisWasPressed = false;
        }
    }

}
