/*
 * Static card-pattern logic: a card id splits into pid (id % 100) and tid (id / 100), and a pid of
 * 0 counts as an empty slot. Patterns are strings where uppercase letters stand for pids at fixed
 * offsets from a base and lowercase letters for free cards. CalcCombineResult classifies played
 * cards against OUT_MODE, while AIFirstOut and AISearchOut call SearchAIWithModeString, which
 * splits a pattern with SplitModeString, finds the main group with SearchIndexs, then fills the
 * other groups from a copy of the hand where used cards are zeroed; values from CardAssist rate
 * and choose among candidates.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class PKTool
{
    /// <summary>
    /// Index 0 is a placeholder CalcCombineResult skips, so modeIndex 0 means no match; ABC means
    /// three consecutive pids, and equal lowercase letters need equal pids.
    /// </summary>
    static string[] OUT_MODE = new string[] { "INVALID", "A", "AA", "AAA", "ABC", "xAAA", "AAAx", "AABB", "AAAA", "ABCD", "ABCDE", "AAAxx", "xxAAA",
        "AAAAx", "xAAAA",
        "AAABBBxy", "xAAABBBy", "xyAAABBB"
    };

    ///筛选AI时 出牌的顺序  从小到大 为 AI_OUT 每一行
    ///当前能找到对应的形状时不再往下继续寻找
    /// 每一行数据由三个部分组成
    /// 0 所用的 cartType
    /// 1 从百分之多少的牌开始找
    /// 2 到百分之多少的牌开始找
    static string[] AI_OUT = new string[] { "ABCDE 0 1", "AAAxx 0 1", "AABB 0 1", "AAAx 0 1", "AA 0 0.7", "A 0 1" };

    /// <summary>
    /// 是否是一样的牌
    /// 除去 同花色这种情况
    /// </summary>
    public static bool IsSame(int c1, int c2)
    {
        return CardCompare(c1, c2) == 0;
    }

    /// <summary>
    /// The pid is the last two digits and the tid the rest: 312 gives pid 12 and tid 3.
    /// </summary>
    public static int GetPID(int cid)
    {
        return cid % 100;
    }

    public static int GetTID(int cid)
    {
        return cid / 100;
    }

    /// <summary>
    /// 牌大小 比较   无 花色
    /// </summary>
    public static int CardCompare(int c1, int c2, bool checkType = false)
    {
        int result = 0;

        // Only pids decide unless checkType breaks a tie by tid difference: 512 against 312 gives
        // 0, or 2 with checkType.
        int t1 = GetTID(c1);
        int t2 = GetTID(c2);

        c1 = GetPID(c1);
        c2 = GetPID(c2);

        if (c1 > c2)
            result = 1;
        else if (c1 < c2)
            result = -1;
        else if (checkType)
            result = t1 - t2;

        return result;
    }

    /// <summary>
    /// 从大到小 排序
    /// </summary>
    public static void SortCards(List<int> list, bool checkType=false)
    {
        // With CardCompare as the comparer, List.Sort puts lower pids first.
        list.Sort((a, b) =>
        {
            return CardCompare(a, b, checkType);
        });
    }

    public static int GetCombineResultScore(CombineResult cr)
    {
        int v = 0;

        return v;
    }

    public static CombineResult CalcCombineResult(int[] cards, int start = 0, int count = -1)
    {
        // Every mode is tried and each match overwrites the previous, so the latest in OUT_MODE
        // wins: four cards of pid 5 fit xAAA, AAAx and AAAA, and AAAA is kept.
        CombineResult result = new CombineResult();
        int ii = -1;

        int basePid = 0;
        if (count < 0)
            count = cards.Length - start;

        //一个个的匹配
        foreach (string ss in OUT_MODE)
        {
            ii++;
            if (ii == 0)
                continue;

            basePid = CombineComparedPID(ss, cards, start, count);
            if (basePid > 0)
            {
                result.modeIndex = ii;             //形状
                result.basePid = basePid;          //最小的牌
                result.modelString = OUT_MODE[ii]; //对应的模式字符串
            }
        }

        return result;
    }

    /// <summary>
    /// 查找相同的牌
    /// </summary>
    /// <returns>个数不够 返回0  否则返回牌的起始下标</returns>
    public static int SearchSame(int[] cards, int start, int count)
    {
        int startIndex = start;
        int nextIndex = 0;

        if (count < 2)
            return 0;

        // Each pass counts nonzero cards equal to cards[startIndex] and skips a short run whole:
        // pids 3,3,5,5,5 with count 3 return 2. No run gives -1, a count under 2 gives 0.
        while (startIndex <= cards.Length - count)
        {
            nextIndex = 1;
            while (nextIndex < count)
            {
                if (IsSame(cards[startIndex], cards[startIndex + nextIndex]) && cards[startIndex] > 0 && cards[startIndex + nextIndex] > 0)
                {
                    nextIndex++;
                    continue;
                }

                break;
            }

            if (nextIndex == count)
                return startIndex;

            startIndex += nextIndex;
        }

        return -1;
    }

    /// <summary>
    /// Joins the raw ids with commas, such as 105,206.
    /// </summary>
    public static string CardString(int[] cards, int start, int count)
    {
        StringBuilder sb = new StringBuilder();
        for (int ii = 0; ii < count; ii++)
        {
            if (ii > 0)
                sb.Append(",");
            sb.Append(cards[start + ii]);
        }

        return sb.ToString();
    }

    protected static int[] SearchCombineIndexArray(string s, int[] cards, int start)
    {
        int count = s.Length;
        int basePid = 0;

        List<int> rl = new List<int>();

        // Only contiguous windows of s.Length cards are tested; after a match ii jumps past the
        // window, so returned starts never overlap.
        for (int ii = start; ii <= cards.Length - count; ii++)
        {
            basePid = CombineComparedPID(s, cards, ii, count);
            if (basePid > 0)
            {
                rl.Add(ii);
                ii += count-1;
            }
        }

        return rl.ToArray();

    }

    //组合字符串见
    protected static int CombineComparedPID(string s, int[] cards, int start, int count)
    {
        int basePid = 0;

        char c;
        int startPid = 0;
        int p, myPid;

        // Uppercase letter c must hold pid base + (c - A): for ABC with pids 5,6,7 each gives 5,
        // and the result is the first uppercase card's pid, 5. A length mismatch or any empty card
        // gives 0, and each lowercase letter must keep the pid it first met.
        if (s.Length == count)
        {
            Dictionary<char, int> _charMap = new Dictionary<char, int>();
            for (int jj = 0; jj < count; jj++)
            {
                c = s[jj];

                p = GetPID(cards[start + jj]);
                if (p == 0)
                    return 0;

                if (isLowerChar(c))
                {
                    if (_charMap.ContainsKey(c))
                    {
                        if (p != _charMap[c])
                        {
                            basePid = 0;
                            break;
                        }
                    }
                    else
                    {
                        _charMap[c] = p;
                    }
                }
                else
                {
                    myPid = p - (c - 'A');
                    if (startPid == 0)
                    {
                        startPid = myPid;
                        basePid = p;
                    }

                    else
                    {
                        if (myPid != startPid)
                        {
                            basePid = 0;
                            break;
                        }
                    }
                }

            }
        }

        return basePid;
    }

    /// <summary>
    /// AI搜索时 带技巧的筛选最佳 模型 对象
    /// </summary>
    protected static SearchResult[] SearchAIWithModeString(string modeString, int[] cards,CardAssist ca=null, bool skipBomb = false, int start = 0, int end = -1)
    {
        List<SearchResult> rl = new List<SearchResult>();
        string[] subModesString = SplitModeString(modeString);

        string mString0 = subModesString[0];

        int[] temp = null; //创建一个临时数据 以免 SearchField 函数形参被清除结果
        int[] subIndices = null;
        int basePid = 0;
        SearchResult searchResult;
        string ss;

        // Starts one early because the loop increments first; end only bounds where the main group
        // may begin, as SearchIndexs reads to the end of cards.
        int iSearchPosition = start - 1;
        int step = GetModeStep(mString0);
        if (end < 0)
            end = cards.Length;

        if (ca == null)
            ca = new CardAssist(cards);

        //subModesString[0]作为模型的基础走势进行匹配 
        while (iSearchPosition < end - mString0.Length)
        {
            iSearchPosition ++;

            //已检索的字段不要进行复制 不要重复进行搜索
            //单纯的值拷贝  应该是 系统调用的内存直接拷贝  比较快
            temp = (int[])cards.Clone();

            //查找 mString0 模式   是否存在   返回的subIndices 就是起始索引数组  存的时候是从大到小 最后的几个位置存的是被匹配的牌
            //从搜索位置开始
            subIndices = SearchIndexs(mString0, cards, iSearchPosition);

            //如果不存在 直接查找下一字段
            if (subIndices == null || subIndices.Length == 0)
                continue;

            //用第一个元素 确定基础值
            basePid = GetPID(cards[subIndices[0]]);

            //类型，points值（此处1），是否为XX带XX之类有关
            searchResult = new SearchResult(modeString.Length);
            // mainValue comes from CardAssist for this position; with skipBomb a value of 0 drops
            // the candidate.
            searchResult.mainValue = ca.CalcVWithIndex(iSearchPosition, skipBomb);
            searchResult.mainCount = mString0.Length;
            searchResult.basePid = basePid;
            

            if (searchResult.mainValue == 0 && skipBomb)
                continue;


            //保存当前模式 匹配 成功的 默认位置 牌的位置
            searchResult.AddIndex(subIndices);
            //将匹配的牌清0  设置为无效牌   后续的牌用已经清完的牌组 进行搜索
            // 这样 所搜索的结果就是 （以同花色为基础）
            //AAABBC 的匹配结果有 AAAB 和 AAABBB 都会忽略掉 AAAC 这种情况
            ClearArrayToZero(temp, subIndices);


            // 内部第一层循环 在从模式字符串里面逐个取出 对应的 字符串组
            // 深入到每个字符组里面  将每个字符组内部的字符在 当前牌组中 返回最合适的
            for (int i = 1; i < subModesString.Length; i++)
            {
                ss = subModesString[i];
                // Groups are matched in upper case, so xx needs two adjacent equal pids and x any
                // nonzero card; searching temp keeps used cards out.
                subIndices = SearchCombineIndexArray(ss.ToUpper(), temp, 0);

                //如果没有匹配成功 则跳出继续查找下一组
                if (subIndices.Length == 0)
                {
                    searchResult = null;
                    break;
                }

                //选取最佳子牌组

                int pos = ca.AISelect(subIndices, ss.Length);

                searchResult.AddIndex(subIndices[pos], ss.Length);
                // Only the chosen window is zeroed, so its cards are spent for later groups.
                ClearArrayToZero(temp, subIndices[pos], ss.Length);
            }

            //内部筛选未成功 则接着搜索
            if (searchResult != null)
            {

                searchResult.start = iSearchPosition;
                searchResult.modeString = modeString;
                searchResult.TestCards(cards);
                rl.Add(searchResult);

                //记录当前模式串 更新的时候 跨度应该至少撑过匹配的牌 才可以继续搜索到同花色的结果
                //否则 例如 AAABBBCDEF 的最带牌串AAABBBCD 在往后AAABBBCDEF 同花色不可能批准响应
                iSearchPosition += step;
                // With the loop's own increment the next try lands step positions later: for
                // AAABBB, a success at 4 moves the next try to 7.
                iSearchPosition--;
            }
        }

        // Ascending mainValue, so callers taking element 0 get the lowest rated match.
        rl.Sort((SearchResult a ,SearchResult b) => { return a.mainValue - b.mainValue; });
        return rl.ToArray();
    }

    protected static int[] SearchIndexs(string s, int[] cards, int start, int count = -1)
    {

        if (count < 0)
            count = cards.Length - start;

        List<int> l = new List<int>();
        int startPid = 0;
        int end = start + count;

        int cid, pid;
        char c;
        int checkPos = start - 1;
        int charPos = 0;
        // Cards are taken in order as each next letter's match: ABC over pids 5,5,6,7 skips the
        // extra 5 and returns 0, 2, 3. The first card sets the base and must not be empty; an
        // incomplete match returns an empty array.
        while (charPos < s.Length && checkPos < end - 1)
        {
            checkPos++;
            c = s[charPos];

            cid = cards[checkPos];
            pid = GetPID(cid);
            int myPid = pid - (c - 'A'); //字符起始位置字段大小被确定下来  例如 A=5 B=6 C=7 对于字符 ABCDE(cccc) 或者 AABBCDE(ccccc) 只有一套字符来匹配

            if (checkPos == start)
            {
                if (pid == 0) //首位 带x x(2) 填充物的匹配错误
                    break;
                startPid = myPid;
            }

            if (pid== 0)
            {
                //填充随便找一个 无效的就可以
                
            }
            else if (myPid == startPid)
            {
                l.Add(checkPos);
                charPos++;

                
            }

        }

        if (charPos != s.Length)
            l.Clear();

        return l.ToArray();
    }

    /// <summary>
    /// Zeroing marks cards as used, since every matcher here treats pid 0 as no card.
    /// </summary>
    protected static void ClearArrayToZero(int[] array, int startIndex, int count)
    {
        for (int ii = 0; ii < count; ii++)
            array[startIndex + ii] = 0;
    }



    protected static void ClearArrayToZero(int[] array, int[] idxs)
    {
        foreach (int ii in idxs)
            array[ii] = 0;
    }

    protected static string[] SplitModeString(string s)
    {
        List<string> rl = new List<string>();
        char c = ' ';
        char cPrev = ' ';
        bool prevIsLower = false;
        bool isLower = false;

        int startPos = 0;
        int splitPos = 0;

        // Cuts where case changes and between different lowercase letters, then puts uppercase
        // groups first, longer first: AAABBBxy gives AAABBB, x, y, and xAAA gives AAA, x like
        // AAAx.
        for (int ii = 0; ii <= s.Length; ii++)
        {
            if (ii == s.Length)
            {
                splitPos = ii;
            }
            else
            {
                c = s[ii];

                isLower = isLowerChar(c);

                if (ii == 0)
                {
                    cPrev = c;
                    prevIsLower = isLower;
                    continue;
                }
                if (prevIsLower != isLower)
                {
                    splitPos = ii;
                }
                else
                {
                    if (isLower)
                    {
                        //小写必须连续相加
                        if (c != cPrev)
                            splitPos = ii;
                    }
                    
                }

            }

            if (splitPos > 0)
            {
                rl.Add(s.Substring(startPos, splitPos - startPos));
                startPos = ii;
                splitPos = 0;
            }

            prevIsLower = isLower;
            cPrev = c;
        }

        rl.Sort((a, b) =>
        {
            bool al = isLowerChar(a[0]);
            bool bl = isLowerChar(b[0]);
            if (al == bl)
                return b.Length - a.Length;
            if (al)
                return 1;
            return -1;
        });

        return rl.ToArray();
    }

    /// <summary>
    /// 获取 模式串中 大写字符的 个数
    /// </summary>
    protected static int GetModeStep(string modeString)
    {
        // Counts leading characters equal to the first: AAABBB gives 3, ABCDE gives 1.
        int ii = 1;
        for (; ii < modeString.Length; ii++)
        {
            if (modeString[ii] != modeString[0])
                break;
        }
        return ii;
    }

    public static bool isLowerChar(char c)
    {
        return char.IsLower(c);
    }

    /// <summary>
    /// First tries the same pattern as the played combination, then four-of-a-kind. It returns the
    /// first result whose base rank is numerically higher and that beats cr as played, or null if none.
    /// </summary>
    public static SearchResult AISearchOut(CombineResult cr, int[] cards)
    {
        CardAssist ca = new CardAssist(cards);
        SearchResult[] searchResults = null;

        // Both passes share the ca built above; when cr is itself AAAA the second pass repeats the
        // first search.
        for (int ii = 0; ii < 2; ii++)
        {
            switch (ii)
            {
                case 0:   //当前的牌型最大碾压
                    searchResults = SearchAIWithModeString(cr.modelString, cards, ca);
                    break;
                case 1:   //如果牌型为炸弹类型，可以比相同基础碾压
                    searchResults = SearchAIWithModeString("AAAA", cards, ca);

                    break;
            }
            foreach (SearchResult sr in searchResults)
            {
                // Measured as the player's play is, so a mirrored shape (xAAA for AAAx) cannot pass.
                if (sr.basePid > cr.basePid && sr.ConverToCombineResult(cards).isBiggerThan(cr))
                    return sr;
            }
        }

        return null;
    }

    public static SearchResult AIFirstOut(int[] cards)
    {
        SearchResult[] searchResults = null;
        string[] ss;
        string modeString = null;
        float from = 0f;
        float to = 1f;

        foreach (string s in AI_OUT)
        {
            // Each row gives pattern, from and to; with 10 cards, AA 0 0.7 becomes start 0 and end
            // 7, and invariant culture keeps 0.7 readable where the decimal mark is a comma.
            ss = s.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            modeString = ss[0];
            from = float.Parse(ss[1], CultureInfo.InvariantCulture);
            to = float.Parse(ss[2], CultureInfo.InvariantCulture);
            searchResults = SearchAIWithModeString(modeString, cards, null, false, (int)(from * cards.Length), (int)(to * cards.Length));

            // The first row with any match ends the loop and its lowest rated result is played; no
            // match in any row gives null.
            if (searchResults.Length > 0)
                break;
        }

        if (searchResults.Length > 0)
            return searchResults[0];

        return null;
    }

    public static void Test()
    {
    }
}
