/*
 * Controls the player's Spine skeleton: skin choice, tint flashes, the weapon attachment and the
 * base animation for each state. Start restores the skin saved for the player number, or else
 * takes the first skin that no player in playerList uses, and SetSkin saves the choice. Shoot
 * animations queue on track 2, which ChangeWeapon clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class CCPlayerSpine : MonoBehaviour
{
	public SkeletonAnimation	skeletonAnimation;
	public MeshRenderer			meshRenderer;
	public CCSkinData			skinData;

	/// <summary>
	/// Skeleton tint captured at Start; ResetColor restores it after FlashToColor.
	/// </summary>
	Color originalColor;
	
	public void Start()
	{
		// Logs every Spine animation event.
		skeletonAnimation.state.Event += delegate( Spine.AnimationState state, int trackIndex, Spine.Event e )
		{
			Debug.Log( e.ToString() );
		};
		
		originalColor = new Color( skeletonAnimation.skeleton.r, skeletonAnimation.skeleton.g, skeletonAnimation.skeleton.b, skeletonAnimation.skeleton.a );

		// set z level higher  
		meshRenderer.sortingOrder = 1;

		var playerSkin = CCDataManager.LoadSkinForPlayer( GetComponent<CCPlayer>().number );

		if ( playerSkin != null )
		{
			// Matches by skin name; if no skin matches, the skeleton keeps its current skin.
			for ( var i = 0; i < CCSkinManager.Instance._Skins.Length; i++ )
			{
				var skinDataName = CCSkinManager.Instance._Skins[i]._Name;
				if ( skinDataName == playerSkin )
				{
					SetSkin( CCSkinManager.Instance._Skins[i] );
					break;
				}
			}
		}
		else
		{
			// Collects the skins held by all listed players, then picks the first skin in the
			// manager's order that none of them holds; if every skin is taken, none is set.
			var currentSkins = new List<CCSkinData>();
			
			CCGameManager.GetInstance().playerList.ForEach( p =>
			                            {
				                            
				                            var playerSpine = p.GetComponent<CCPlayerSpine>();
				                            
				                            var skin = playerSpine.skinData;
				                            currentSkins.Add( skin );
			                            } );
			
			for ( var i = 0; i < CCSkinManager.Instance._Skins.Length; i++ )
			{
				var skinData = CCSkinManager.Instance._Skins[i];

				if ( !currentSkins.Contains( skinData ) )
				{
					SetSkin( skinData );
					break;
				}
			}
		}
	}

	public void SetSkin( CCSkinData newSkinData )
	{
		skinData = newSkinData;
		skeletonAnimation.skeleton.SetSkin( newSkinData._Name );
		// Saves the name under this player's number, so the next Start restores the same skin.
		CCDataManager.SaveSkinForPlayer( GetComponent<CCPlayer>().number, newSkinData._Name );
	}

	public void FlashToColor( Color color )
	{
		skeletonAnimation.skeleton.r = color.r;
		skeletonAnimation.skeleton.g = color.g;
		skeletonAnimation.skeleton.b = color.b;
		skeletonAnimation.skeleton.a = color.a;
	}

	public void ResetColor()
	{
		FlashToColor( originalColor );
	}

	public void ChangeWeapon( string name )
	{
		// Swaps the attachment in the guns slot, and clearing track 2 stops any shoot animation of
		// the old weapon.
		skeletonAnimation.skeleton.SetAttachment( "guns", name );
		skeletonAnimation.state.ClearTrack( 2 );
	}

	public void ShootWeapon( string shootAnimationName )
	{
		// Queues the shoot animation once on track 2, after whatever is already queued there, with
		// no delay.
		skeletonAnimation.state.AddAnimation( 2, shootAnimationName, false, 0f );
	}
	
	/*
	 * 
	 * STATES
	 * 
	 */
	
	public void StateIdleStart()
	{
		skeletonAnimation.loop = true;
		skeletonAnimation.AnimationName = "Idle";
	}
	
	public void StateRunStart()
	{
		skeletonAnimation.loop = true;
		skeletonAnimation.AnimationName = "Walk";
	}
	
	public void StateRunBackwardsStart()
	{
		skeletonAnimation.loop = true;
		skeletonAnimation.AnimationName = "Walk-Backwards";
	}
	
	public void StateJumpStart()
	{
		skeletonAnimation.loop = true;
		skeletonAnimation.AnimationName = "Jump";
	}
	
	public void StateDoubleJumpStart()
	{
		// The double jump plays once; the other states loop.
		skeletonAnimation.loop = false;
		skeletonAnimation.AnimationName = "Jump-Double";
	}

	public void StateWallJumpStart()
	{
		skeletonAnimation.loop = true;
		skeletonAnimation.AnimationName = "Walljump";
	}
	
}
