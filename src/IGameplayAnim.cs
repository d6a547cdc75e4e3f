/// <summary>
/// Gameplay events that GameplayAnimReporter sends to the character, the enemy and the baby birds.
/// </summary>
public interface IGameplayAnim
{
    void GameStarting();
    void Throw();
    void BirdLanded(bool final);
    void Normal();
    void Aim();
    void Win();
    void WinOver();
    void Lose();
    void GameOver();
    void Continue();
    void Special(SpecialState specialState);
}
