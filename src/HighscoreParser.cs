/*
 * Keeps a single integer best score as the first line of a text file under Assets, and the first
 * read creates that file holding 0. UpdateHighscore rereads the file and writes only a strictly
 * higher score, so it relies on the file that ParseHighscore creates.
 */
using SFML.Window;
using System;
using System.IO;
using System.Text.Json;

public static class HighscoreParser
{
    public static int ParseHighscore()
    {
        string path = "./Assets/highscore.txt";
        if (!File.Exists(path))
        {
            File.WriteAllText(path, "0");
            return 0;
        }

        return Int32.Parse(File.ReadAllLines(path)[0]);
    }

    public static void UpdateHighscore(int score)
    {
        string path = "./Assets/highscore.txt";
        int prevScore = Int32.Parse(File.ReadAllLines(path)[0]);
        if(score > prevScore) File.WriteAllText(path, score.ToString());
    }
}
