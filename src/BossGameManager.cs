using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Boss Game manager
/// </summary>
public class BossGameManager : MonoBehaviorSingleton<BossGameManager>
{
    #region Fields

    /// <summary>
    /// Current Success count
    /// </summary>
    private int currentSuccess;

    /// <summary>
    /// Current misses count
    /// </summary>
    private int currentMisses;

    /// <summary>
    /// Maximum misses (game over)
    /// </summary>
    public int MissesCount = 3;

    /// <summary>
    /// Maximum success count (win)
    /// </summary>
    public int SuccessCount = 3;

    /// <summary>
    /// Boss state
    /// </summary>
    private State state;

    /// <summary>
    /// Arrow speed
    /// </summary>
    public float Speed = 50;
    #endregion

    #region Properties

    /// <summary>
    /// List of arrows
    /// </summary>
    private List<Arrow> arrows = new List<Arrow>();

    /// <summary>
    /// List of destroyable arrows
    /// </summary>
    private List<Arrow> arrowsToDestroy = new List<Arrow>();
    #endregion

    #region States
    /// <summary>
    /// Boss states
    /// </summary>
    public enum State
    {
        None,
        Playing,
        WaitingForShootCinematic,
        WaitingWinCinematic,
        WaitingLoseCinematic,
        Win,
        End
    }
    #endregion

    #region Events

    /// <summary>
    /// Event dispatched when an arrow spawn
    /// </summary>
    public event Action<Arrow> SpawnArrow;

    /// <summary>
    /// Dispatched when an arrow must be destroyed
    /// </summary>
    public event Action<Arrow,bool> DestroyArrow;

    /// <summary>
    /// Event dispatched when the start button is pressed
    /// </summary>
    public event Action Start;

    /// <summary>
    /// Event dispatched when game has ended
    /// </summary>
    public event Action<bool> StartEnding;

    /// <summary>
    /// Event dispatched when hide the Ui
    /// </summary>
    public event Action<bool> EndOfGame;
       
    /// <summary>
    /// Event dispatched whem you leave the game
    /// </summary>
    public event Action ResetEvent;
    #endregion

    #region Getters

    /// <summary>
    /// Returns thje current state
    /// </summary>
    public State CurrentState
    {
        get
        {
            return state;
        }
    }
    #endregion


	/// <summary>
	/// Nothing more is set up beyond the base singleton.
	/// </summary>
	protected override void Initialize()
    {
        base.Initialize();
	}

    /// <summary>
    /// Starts the minigame
    /// </summary>
    public void StartGame()
    {
        // Unlike Reset, this also clears the success count.
        currentMisses = currentSuccess = 0;
        arrows.Clear();
        arrowsToDestroy.Clear();

        state = State.Playing;

        if (Start != null)
            Start();

        GUI3DManager.Instance.ExecuteTransition("boss", null);

        CreateArrow();
    }

    /// <summary>
    /// Resets the boss
    /// </summary>
    public void Reset()
    {        
        currentMisses = 0;
        arrows.Clear();
        arrowsToDestroy.Clear();
        
        state = State.None;

        if (ResetEvent != null)
            ResetEvent();

		// Reset does not clear currentSuccess. StartGame has to run before the next round.
		GUI3DManager.Instance.ExecuteTransition("endboss", null, false);
    }

    void Update()
    {
        switch (state)
        {
            case State.WaitingForShootCinematic:
                break;
            case State.Playing:
                UpdatePlaying();
                break;
            
        }
    }

    /// <summary>
    /// Shoot transition ended
    /// </summary>
    public void ShootCinematicEnd()
    {
        
        state = State.Playing;
        // One arrow is spawned after each shoot cinematic. No arrow is created once the win or
        // miss limit has been reached.
        CreateArrow();
    }

    /// <summary>
    /// End of the ending cinematic so we have to dispatch the event to change in cinematic's manager to dexefute the bye animation
    /// </summary>
    public void CinematicEnd()
    {
        if (EndOfGame != null)
            EndOfGame(state == State.WaitingWinCinematic);

        if (state == State.WaitingWinCinematic)
        {
            state = State.Win;
			CharHelper.GetCharStateMachine().OnExitBossArea();
			GUI3DManager.Instance.ExecuteTransition("endboss", null, false);
        }
        else
        {
            state = State.End;
			CharHelper.GetCharStateMachine().OnExitBossArea();
			GUI3DManager.Instance.ExecuteTransition("endboss", null, false);
        }
    }

    #region Private methods

    /// <summary>
    /// Creates a new arrow
    /// </summary>
    private void CreateArrow()
    {
        if (currentSuccess < SuccessCount && currentMisses < MissesCount)
        {
            Arrow a = new Arrow();
            a.Speed = Speed;

            // Lost arrows are removed and reported when the next arrow spawns. Decrementing i
            // after RemoveAt keeps the index on the next element.
            for (int i = 0; i < arrows.Count; i++)
            {
                Arrow arrow = arrows[i];

                if (arrow.Lost)
                {
                    arrows.RemoveAt(i);

                    if (DestroyArrow != null)
                        DestroyArrow(arrow, false);

                    i--;
                    
                }
            }

            arrows.Add(a);
			            
            if (SpawnArrow != null)
                SpawnArrow(a);
        }
    }

    /// <summary>
    /// Logick on Playing state
    /// </summary>
    private void UpdatePlaying()
    {
        // With no arrows left and the win count not reached, the state stays Playing and nothing
        // happens until another arrow is created.
        if (arrows.Count==0)
        {
            if (currentSuccess >= SuccessCount)
            {
                state = State.WaitingWinCinematic;
                if(StartEnding!=null)
                    StartEnding(true);
            }
                
            
            return;
        }

        Arrow arrow = null;

        // Only the oldest arrow that is not lost is judged against the player's input.
        foreach (Arrow a in arrows)
        {
            if (!a.Lost)
            {
                arrow = a;
                break;
            }
        }

        if (arrow != null)
        {
            CheckArrow(arrow);
        }

        // Arrows that reach 100 percent are collected first and removed afterwards, so the arrows
        // list is not changed while it is being enumerated.
        foreach(Arrow a in arrows)
        {
            if (UpdateArrow(a))
            {
                arrowsToDestroy.Add(a);
            }
        }

        foreach (Arrow a in arrowsToDestroy)
        {
            arrows.Remove(a);

            // A lost arrow already raised DestroyArrow when it was missed, so it is not raised
            // again here.
            if (!a.Lost)
            {
                if (DestroyArrow != null)
                    DestroyArrow(a, false);
            }              
        }


        // The lose check runs after the timeouts, so an arrow that times out can end the game in
        // the same frame.
        if (currentMisses >= MissesCount)
        {
            state = State.WaitingLoseCinematic;
            if (StartEnding != null)
                StartEnding(false);
        }
        arrowsToDestroy.Clear();
    }

    /// <summary>
    /// Checks the current arrow if players do the correct action
    /// </summary>
    /// <param name="a"></param>
    private void CheckArrow(Arrow a)
    {
        // Matching input counts as a success. Any other action that is not Idle counts as a miss.
        // Idle leaves the arrow in play.
        switch (a.Type)
        {
            case ArrowType.Left:
                if (ActionHelper.GetCurrentAction() == ActionHelper.Action.AttackLeft)
                {
                    currentSuccess++;
                    arrows.Remove(a);
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, true);
                }
                else if (ActionHelper.GetCurrentAction() != ActionHelper.Action.Idle)
                {
                    a.Lost = true;
                    currentMisses++;
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, false);
                }
                break;
            case ArrowType.Right:
                if (ActionHelper.GetCurrentAction() == ActionHelper.Action.AttackRight)
                {
                    currentSuccess++;
                    arrows.Remove(a);
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, true);
                }
                else if (ActionHelper.GetCurrentAction() != ActionHelper.Action.Idle)
                {
                    a.Lost = true;
                    currentMisses++;
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, false);
                }
                break;
            case ArrowType.Up:
                if (ActionHelper.GetCurrentAction() == ActionHelper.Action.AttackUp)
                {
                    currentSuccess++;
                    arrows.Remove(a);
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, true);
                }
                else if (ActionHelper.GetCurrentAction() != ActionHelper.Action.Idle)
                {
                    a.Lost = true;
                    currentMisses++;
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, false);
                }
                break;
            case ArrowType.Down:
                if (ActionHelper.GetCurrentAction() == ActionHelper.Action.AttackDown)
                {
                    currentSuccess++;
                    arrows.Remove(a);                    
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, true);
                }
                else if (ActionHelper.GetCurrentAction() != ActionHelper.Action.Idle)
                {
                    a.Lost = true;
                    currentMisses++;
                    
                    if (DestroyArrow != null)
                        DestroyArrow(a, false);
                   
                }
                break;
        }
        if (ActionHelper.GetCurrentAction() != ActionHelper.Action.Idle)
        {
            // Any input, right or wrong, hands control to the shoot cinematic. ShootCinematicEnd
            // then resumes play.
            state = State.WaitingForShootCinematic;
        }
    }

    /// <summary>
    /// Updates the arrow
    /// </summary>
    /// <param name="a"></param>
    /// <returns>True if this constraint is satisfied. False otherwise</returns>
    private bool UpdateArrow(Arrow a)
    {
        // Speed is in percent per second. Example: at 50 the arrow crosses in 2 seconds.
        a.Percent += a.Speed * Time.deltaTime;

        if (a.Percent >= 100)
        {
            // Percent is clamped to exactly 100 so the equality check below holds.
            a.Percent = 100;

            if (!a.Lost)
            {
                // A timeout counts as a miss only if the arrow was not already lost. A lost arrow
                // keeps counting up to 100 percent and is then removed without a second miss.
                currentMisses++;
            }
        }

        return a.Percent == 100;
    }
    #endregion
}
