/// <summary>
/// Names three causes a game ends with: hit, miss, completed tutorial.
/// </summary>
public enum GameOverCause {
	Hit, Miss, TutorialCompleted
}
