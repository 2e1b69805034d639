// Stands in for the app's own interface IEntertiment (missing from the first commit): a mini-game entry
// (NinjaGameInterface).
using PELVIREX;

public interface IEntertiment
{
    void StartGame(int value, ParamsMethod Callback);
}
