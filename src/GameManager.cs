/*
 * Tracks the match state. Awake publishes the single instance, Start sets Init and tells each
 * player the game started, players report readiness until all are in, and the first death ends the
 * match.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public PlayerController[] players;

    private GameState state;
    private int playersReady;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        state = GameState.Init;
        foreach (PlayerController each in players)
        {
            each.onGameStarted();
        }
    }

    public GameState getState()
    {
        return state;
    }

    public void onPlayerReadyForBattle()
    {
        playersReady++;
        // The == check turns the state to Started exactly when the last player reports.
        if (playersReady == players.Length) { state = GameState.Started; }
    }

    public void onPlayerDied(PlayerController player)
    {
        // Later deaths return here, so only the first one is logged.
        if (state == GameState.Ended) { return; }
        state = GameState.Ended;
        AshExtensions.log(this, player.gameObject.name + " died");
    }
}
