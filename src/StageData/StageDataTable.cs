using System;
using System.Collections.Generic;

/// <summary>
/// Builds a stage's level table from its level strings. A level string is the frame's rows, top row
/// first, joined by '/'; each character is the number of the piece on that cell: '1'-'9', then
/// 'a'-'z' for 10-35, and '0' or '.' for a hole. Example: "112/312/332" is a 3x3 frame of three
/// pieces. The frame is int[row, col] with row 0 the top row, as StageManager and BlockGroup read it;
/// pieces[i] is the bounding box of piece i + 1 with 1 in its cells. Level n (1-based) is keyed
/// "stage-n".
/// </summary>
public static class StageDataTable
{
    public static Dictionary<string, StageData> Build(int stage, string[] levels)
    {
        var dict = new Dictionary<string, StageData>();
        for (int i = 0; i < levels.Length; i++)
        {
            dict.Add(stage + "-" + (i + 1), Parse(stage, i + 1, levels[i]));
        }
        return dict;
    }

    public static StageData Parse(int stage, int level, string text)
    {
        var rows = text.Split('/');
        int height = rows.Length;
        int width = rows[0].Length;
        var frame = new int[height, width];
        int count = 0;
        for (int r = 0; r < height; r++)
        {
            if (rows[r].Length != width)
            {
                throw new FormatException("level " + stage + "-" + level + ": rows differ in length");
            }
            for (int c = 0; c < width; c++)
            {
                frame[r, c] = cell(rows[r][c], stage, level);
                count = Math.Max(count, frame[r, c]);
            }
        }

        var pieces = new List<int[,]>();
        for (int piece = 1; piece <= count; piece++)
        {
            int minRow = int.MaxValue, minCol = int.MaxValue, maxRow = -1, maxCol = -1;
            for (int r = 0; r < height; r++)
            {
                for (int c = 0; c < width; c++)
                {
                    if (frame[r, c] != piece) continue;
                    minRow = Math.Min(minRow, r);
                    minCol = Math.Min(minCol, c);
                    maxRow = Math.Max(maxRow, r);
                    maxCol = Math.Max(maxCol, c);
                }
            }
            if (maxRow < 0)
            {
                throw new FormatException("level " + stage + "-" + level + ": piece " + piece + " is missing");
            }

            var box = new int[maxRow - minRow + 1, maxCol - minCol + 1];
            for (int r = minRow; r <= maxRow; r++)
            {
                for (int c = minCol; c <= maxCol; c++)
                {
                    box[r - minRow, c - minCol] = frame[r, c] == piece ? 1 : 0;
                }
            }
            pieces.Add(box);
        }

        return new StageData(stage, level, frame, pieces);
    }

    private static int cell(char ch, int stage, int level)
    {
        if (ch >= '1' && ch <= '9') return ch - '0';
        if (ch >= 'a' && ch <= 'z') return ch - 'a' + 10;
        if (ch == '0' || ch == '.') return 0;
        throw new FormatException("level " + stage + "-" + level + ": bad cell '" + ch + "'");
    }
}
