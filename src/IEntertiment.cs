/*
 * A mini-game that the entertainment screen starts; its callback gets the score and whether the
 * game was played.
 */
using PELVIREX;

public interface IEntertiment
{
    void StartGame(int value, ParamsMethod Callback);
}
