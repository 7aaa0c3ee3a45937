/*
 * Normalizes a string in place through a ref parameter, in one of two stages chosen by marker
 * strings fetched from StringLookup. If the text holds either of the first two markers, each
 * delimited segment is Base64-decoded as UTF-8 and spliced back in place of its delimiters and
 * payload. Then, if a further marker is present, the text goes through a long ordered chain of
 * String.Replace pairs. Text without those markers but holding a third marker goes through a
 * second, separate chain instead. Every slot is requested from StringLookup.Get again at each use,
 * and any exception ends the work silently with value left as last assigned.
 */
using Resources;
using System;
using System.Text;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Rewrites the caller's string in place through the ref parameter. Each step assigns back
        /// to value at once, so if any step throws, the outer catch keeps whatever value holds at
        /// that moment. A null value throws on the first IndexOf and is left null.
        /// </summary>
        private void NormalizeText(ref string value)
        {
            // The outer catch is empty, so a caller never sees an exception. It cannot tell a
            // fully processed value from one stopped partway; the only trace of a failure is the
            // string left behind in value.
            try
            {
                // Only text holding either of these two markers, in any letter case, goes through
                // Base64 decoding and the first replacement list. Any other text can only reach
                // the second list.
                if (value.IndexOf(StringLookup.Get(43998), 0, StringComparison.OrdinalIgnoreCase) >= 0
                    || value.IndexOf(StringLookup.Get(44019), 0, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // This inner catch covers only the decoding stage. A malformed segment
                    // therefore does not stop the replacement list below from running.
                    string decoded = "";
                    // decoded is declared outside this try so that the catch below can still read
                    // what was joined before a failure. That lets the catch rebuild value from
                    // decoded text plus the undecoded remainder.
                    try
                    {
                        // This check and the loop below both ignore letter case.
                        if (value.IndexOf(StringLookup.Get(44030), 0, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // start is reassigned at the top of every pass before it is read, so
                            // its initial value is never used as a position.
                            int start = 0;
                            // Every pass searches from index 0. This works only because each pass
                            // cuts value down to the text after the end marker, so the start marker
                            // just handled is gone.
                            while (value.IndexOf(StringLookup.Get(44030), 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                // The loop condition and this line run the same case-insensitive
                                // search from index 0. Because value only shrinks between passes,
                                // the index found here is always the first start marker still left
                                // in the text.
                                start = value.IndexOf(StringLookup.Get(44030), 0, StringComparison.OrdinalIgnoreCase);
                                if (start != -1)
                                {
                                    // The end marker is searched from the start marker's position,
                                    // so an end marker earlier in the text is never paired with a
                                    // later start.
                                    int end = value.IndexOf(StringLookup.Get(44051), start);
                                    // The end marker is searched with the culture-sensitive,
                                    // case-sensitive overload, unlike the start-marker searches
                                    // above. An end marker that differs only in letter case is
                                    // therefore not found, and the loop stops at the break below.
                                    if (end != -1)
                                    {
                                        // The payload is taken to begin 10 characters after the
                                        // start marker's index. For example, with the start at 5
                                        // and the end at 25, characters 15 through 24 are decoded.
                                        // If the end marker lies less than 10 characters past the
                                        // start, the length is negative and Substring throws.
                                        string segment = value.Substring(start + 10, end - (start + 10));
                                        // FromBase64String throws FormatException for invalid
                                        // Base64. The inner catch then puts the segments decoded so
                                        // far back in front of the rest, which stays undecoded.
                                        byte[] bytes = Convert.FromBase64String(segment);
                                        // The decoded bytes are read as UTF-8 whatever charset the
                                        // message declares. Invalid sequences become replacement
                                        // characters rather than raising an error.
                                        string chunk = Encoding.UTF8.GetString(bytes);
                                        // segment is reused here to hold the plain text before the
                                        // start marker followed by the decoded chunk. The start
                                        // marker and the encoded payload are both dropped. For
                                        // example, with plain text of length 2 before a start
                                        // marker at index 2, segment becomes those 2 characters
                                        // plus the chunk.
                                        segment = value.Substring(0, start) + chunk;
                                        // Decoded segments are joined in the order found, each
                                        // after the plain text that comes before it.
                                        if (decoded == "")
                                        {
                                            // Across passes, decoded holds everything already
                                            // handled and value holds what is still to scan.
                                            // Together they always cover the whole text apart from
                                            // the markers and payloads already replaced.
                                            decoded = segment;
                                        }
                                        else
                                        {
                                            // Each later segment carries the plain text that lay
                                            // between the previous end marker and this start
                                            // marker. As a result no original text between
                                            // segments is lost when the pieces are joined.
                                            decoded += segment;
                                        }
                                        // The remainder starts after the end marker; the text
                                        // before it is now in decoded.
                                        value = value.Substring(end + StringLookup.Get(44051).Length);
                                    }
                                    else
                                    {
                                        // A start marker with no matching end marker stops the
                                        // loop. Any segments already decoded are still used below.
                                        break;
                                    }
                                }
                            }
                            // If anything decoded, value becomes the joined text followed by the
                            // rest after the last end marker; only the markers are dropped.
                            if (decoded.Length > 0)
                            {
                                // What follows the last end marker stays in value unchanged. After
                                // a break, that includes the unmatched start marker and its text,
                                // which therefore remain in the result undecoded.
                                value = decoded + value;
                            }
                        }
                    }
                    catch { value = decoded + value; }

                    // The first list runs only when this marker is present. The marker is searched
                    // after decoding, so it may come from the decoded text. The search is
                    // case-sensitive under the current culture.
                    if (value.IndexOf(StringLookup.Get(44056), 0) >= 0)
                    {
                        // String.Replace runs one pair at a time over the whole text. Each later
                        // pair sees the output of the earlier ones, so reordering the list can
                        // change the result. A pair whose search string is empty throws
                        // ArgumentException, which the outer catch swallows and leaves value half
                        // processed.
                        value = value.Replace(StringLookup.Get(44059), "");
                        // This first substitution after the removal above sees the text exactly as
                        // the decoding stage left it. Any pair moved ahead of it changes what it
                        // and every later pair can match.
                        value = value.Replace(StringLookup.Get(44072), StringLookup.Get(44085));
                        // Each Replace here compares ordinally and with exact letter case, unlike
                        // the case-insensitive marker checks at the top. A sequence that differs
                        // only in case from a search string is left untouched.
                        value = value.Replace(StringLookup.Get(44088), StringLookup.Get(44101));
                        // Within one call, Replace scans left to right, takes matches without
                        // overlap and does not rescan its own output. A replacement that contains
                        // its own search string therefore cannot loop; only later pairs see that
                        // text.
                        value = value.Replace(StringLookup.Get(44104), StringLookup.Get(44117));
                        value = value.Replace(StringLookup.Get(44120), StringLookup.Get(44133));
                        // When one search string begins with another, whichever pair runs first
                        // takes the shared characters. A longer search string must come before a
                        // shorter one that is its prefix if it is to match at all.
                        value = value.Replace(StringLookup.Get(44136), StringLookup.Get(44149));
                        value = value.Replace(StringLookup.Get(44152), StringLookup.Get(44165));
                        value = value.Replace(StringLookup.Get(44168), StringLookup.Get(44181));
                        // Every pair scans the whole string even when the text holds no match, so
                        // the cost of the list grows with the number of pairs times the text
                        // length.
                        value = value.Replace(StringLookup.Get(44184), StringLookup.Get(44197));
                        value = value.Replace(StringLookup.Get(44200), StringLookup.Get(44213));
                        value = value.Replace(StringLookup.Get(44216), StringLookup.Get(44229));
                        // A pair can only match text that survived every earlier pair. If an
                        // earlier pair consumed part of its search string, it finds nothing even
                        // though the caller's input held that string.
                        value = value.Replace(StringLookup.Get(44232), StringLookup.Get(44245));
                        value = value.Replace(StringLookup.Get(44248), StringLookup.Get(44261));
                        // Some pairs delete their match outright instead of substituting text.
                        value = value.Replace(StringLookup.Get(44264), "");
                        // The deletion just before this pair closes up the text on either side of
                        // each match. That can form a new sequence which this pair and the ones
                        // after it can then match.
                        value = value.Replace(StringLookup.Get(44277), StringLookup.Get(44290));
                        value = value.Replace(StringLookup.Get(44293), StringLookup.Get(44306));
                        value = value.Replace(StringLookup.Get(44309), StringLookup.Get(44322));
                        value = value.Replace(StringLookup.Get(44325), StringLookup.Get(44338));
                        value = value.Replace(StringLookup.Get(44341), StringLookup.Get(44354));
                        value = value.Replace(StringLookup.Get(44357), StringLookup.Get(44370));
                        value = value.Replace(StringLookup.Get(44373), StringLookup.Get(44386));
                        value = value.Replace(StringLookup.Get(44389), StringLookup.Get(44402));
                        value = value.Replace(StringLookup.Get(44405), StringLookup.Get(44418));
                        value = value.Replace(StringLookup.Get(44421), StringLookup.Get(44434));
                        value = value.Replace(StringLookup.Get(44437), StringLookup.Get(44450));
                        value = value.Replace(StringLookup.Get(44453), StringLookup.Get(44466));
                        value = value.Replace(StringLookup.Get(44469), StringLookup.Get(44482));
                        value = value.Replace(StringLookup.Get(44485), StringLookup.Get(44498));
                        value = value.Replace(StringLookup.Get(44501), StringLookup.Get(44514));
                        value = value.Replace(StringLookup.Get(44517), StringLookup.Get(44530));
                        value = value.Replace(StringLookup.Get(44533), StringLookup.Get(44546));
                        value = value.Replace(StringLookup.Get(44549), StringLookup.Get(44562));
                        value = value.Replace(StringLookup.Get(44565), StringLookup.Get(44578));
                        value = value.Replace(StringLookup.Get(44581), StringLookup.Get(44594));
                        value = value.Replace(StringLookup.Get(44597), StringLookup.Get(44610));
                        value = value.Replace(StringLookup.Get(44613), StringLookup.Get(44626));
                        value = value.Replace(StringLookup.Get(44629), StringLookup.Get(44642));
                        value = value.Replace(StringLookup.Get(44645), StringLookup.Get(44658));
                        value = value.Replace(StringLookup.Get(44661), StringLookup.Get(44674));
                        value = value.Replace(StringLookup.Get(44677), StringLookup.Get(44690));
                        value = value.Replace(StringLookup.Get(44693), StringLookup.Get(44706));
                        value = value.Replace(StringLookup.Get(44709), StringLookup.Get(44722));
                        value = value.Replace(StringLookup.Get(44725), StringLookup.Get(44738));
                        value = value.Replace(StringLookup.Get(44741), StringLookup.Get(44754));
                        value = value.Replace(StringLookup.Get(44757), StringLookup.Get(44770));
                        value = value.Replace(StringLookup.Get(44773), StringLookup.Get(44786));
                        value = value.Replace(StringLookup.Get(44789), StringLookup.Get(44802));
                        value = value.Replace(StringLookup.Get(44805), StringLookup.Get(44818));
                        value = value.Replace(StringLookup.Get(44821), StringLookup.Get(44834));
                        value = value.Replace(StringLookup.Get(44837), StringLookup.Get(44850));
                        value = value.Replace(StringLookup.Get(44853), StringLookup.Get(44866));
                        value = value.Replace(StringLookup.Get(44869), StringLookup.Get(44882));
                        value = value.Replace(StringLookup.Get(44885), StringLookup.Get(44898));
                        value = value.Replace(StringLookup.Get(44901), StringLookup.Get(44914));
                        value = value.Replace(StringLookup.Get(44917), StringLookup.Get(44930));
                        // Like the earlier deletions, this one sits in the middle of the list.
                        // Pairs before it never see the joined text it leaves, while pairs after
                        // it do.
                        value = value.Replace(StringLookup.Get(44933), "");
                        value = value.Replace(StringLookup.Get(44946), StringLookup.Get(44959));
                        value = value.Replace(StringLookup.Get(44962), StringLookup.Get(44975));
                        value = value.Replace(StringLookup.Get(44978), StringLookup.Get(44991));
                        value = value.Replace(StringLookup.Get(44994), StringLookup.Get(45007));
                        value = value.Replace(StringLookup.Get(45010), StringLookup.Get(45023));
                        value = value.Replace(StringLookup.Get(45026), StringLookup.Get(45039));
                        value = value.Replace(StringLookup.Get(45042), StringLookup.Get(45055));
                        value = value.Replace(StringLookup.Get(45058), StringLookup.Get(45071));
                        value = value.Replace(StringLookup.Get(45074), StringLookup.Get(45087));
                        value = value.Replace(StringLookup.Get(45090), StringLookup.Get(45103));
                        value = value.Replace(StringLookup.Get(45106), StringLookup.Get(45119));
                        value = value.Replace(StringLookup.Get(45122), StringLookup.Get(45135));
                        value = value.Replace(StringLookup.Get(45138), StringLookup.Get(45151));
                        // The gate is tested once before the list. A pair that rewrote part of the
                        // gating marker would not stop the remaining pairs; it would only leave
                        // the final removal with nothing to match.
                        value = value.Replace(StringLookup.Get(45154), StringLookup.Get(45167));
                        value = value.Replace(StringLookup.Get(45170), StringLookup.Get(45183));
                        value = value.Replace(StringLookup.Get(45186), StringLookup.Get(45199));
                        value = value.Replace(StringLookup.Get(45202), StringLookup.Get(45215));
                        value = value.Replace(StringLookup.Get(45218), StringLookup.Get(45231));
                        value = value.Replace(StringLookup.Get(45234), StringLookup.Get(45247));
                        value = value.Replace(StringLookup.Get(45250), StringLookup.Get(45263));
                        value = value.Replace(StringLookup.Get(45266), StringLookup.Get(45279));
                        value = value.Replace(StringLookup.Get(45282), StringLookup.Get(45295));
                        value = value.Replace(StringLookup.Get(45298), StringLookup.Get(45311));
                        value = value.Replace(StringLookup.Get(45314), StringLookup.Get(45327));
                        value = value.Replace(StringLookup.Get(45330), StringLookup.Get(45343));
                        value = value.Replace(StringLookup.Get(45346), StringLookup.Get(45359));
                        value = value.Replace(StringLookup.Get(45362), StringLookup.Get(45375));
                        value = value.Replace(StringLookup.Get(45378), StringLookup.Get(45391));
                        value = value.Replace(StringLookup.Get(45394), StringLookup.Get(45407));
                        value = value.Replace(StringLookup.Get(45410), StringLookup.Get(45423));
                        value = value.Replace(StringLookup.Get(45426), StringLookup.Get(45439));
                        value = value.Replace(StringLookup.Get(45442), StringLookup.Get(45455));
                        value = value.Replace(StringLookup.Get(45458), StringLookup.Get(45471));
                        value = value.Replace(StringLookup.Get(45474), StringLookup.Get(45487));
                        value = value.Replace(StringLookup.Get(45490), StringLookup.Get(45503));
                        value = value.Replace(StringLookup.Get(45506), StringLookup.Get(45519));
                        value = value.Replace(StringLookup.Get(45522), StringLookup.Get(45535));
                        value = value.Replace(StringLookup.Get(45538), StringLookup.Get(45551));
                        // The result depends entirely on what StringLookup.Get returns for each
                        // slot, and the slots are requested anew on every call. Editing the table
                        // behind it changes this list's output without any change here.
                        value = value.Replace(StringLookup.Get(45554), StringLookup.Get(45567));
                        value = value.Replace(StringLookup.Get(45570), StringLookup.Get(45583));
                        value = value.Replace(StringLookup.Get(45586), StringLookup.Get(45599));
                        value = value.Replace(StringLookup.Get(45602), StringLookup.Get(45615));
                        value = value.Replace(StringLookup.Get(45618), StringLookup.Get(45631));
                        value = value.Replace(StringLookup.Get(45634), StringLookup.Get(45647));
                        value = value.Replace(StringLookup.Get(45650), StringLookup.Get(45663));
                        value = value.Replace(StringLookup.Get(45666), StringLookup.Get(45679));
                        value = value.Replace(StringLookup.Get(45682), StringLookup.Get(45695));
                        value = value.Replace(StringLookup.Get(45698), StringLookup.Get(45711));
                        value = value.Replace(StringLookup.Get(45714), StringLookup.Get(45727));
                        value = value.Replace(StringLookup.Get(45730), StringLookup.Get(45743));
                        value = value.Replace(StringLookup.Get(45746), StringLookup.Get(45759));
                        value = value.Replace(StringLookup.Get(45762), StringLookup.Get(45775));
                        value = value.Replace(StringLookup.Get(45778), StringLookup.Get(45791));
                        value = value.Replace(StringLookup.Get(45794), StringLookup.Get(45807));
                        value = value.Replace(StringLookup.Get(45810), StringLookup.Get(45823));
                        value = value.Replace(StringLookup.Get(45826), StringLookup.Get(45839));
                        value = value.Replace(StringLookup.Get(45842), StringLookup.Get(45855));
                        value = value.Replace(StringLookup.Get(45858), StringLookup.Get(45871));
                        value = value.Replace(StringLookup.Get(45874), StringLookup.Get(45887));
                        value = value.Replace(StringLookup.Get(45890), StringLookup.Get(45903));
                        value = value.Replace(StringLookup.Get(45906), StringLookup.Get(45919));
                        value = value.Replace(StringLookup.Get(45922), StringLookup.Get(45935));
                        value = value.Replace(StringLookup.Get(45938), StringLookup.Get(45951));
                        value = value.Replace(StringLookup.Get(45954), StringLookup.Get(45967));
                        value = value.Replace(StringLookup.Get(45970), StringLookup.Get(45983));
                        value = value.Replace(StringLookup.Get(45986), StringLookup.Get(45999));
                        value = value.Replace(StringLookup.Get(46002), StringLookup.Get(46015));
                        value = value.Replace(StringLookup.Get(46018), StringLookup.Get(46031));
                        // No replacement slot in this list is also used as a search slot in this
                        // list. A pair's output is therefore re-matched only when its text happens
                        // to contain another pair's search string.
                        value = value.Replace(StringLookup.Get(46034), StringLookup.Get(46047));
                        value = value.Replace(StringLookup.Get(46050), StringLookup.Get(46063));
                        value = value.Replace(StringLookup.Get(46066), StringLookup.Get(46079));
                        value = value.Replace(StringLookup.Get(46082), StringLookup.Get(46095));
                        value = value.Replace(StringLookup.Get(46098), StringLookup.Get(46111));
                        value = value.Replace(StringLookup.Get(46114), StringLookup.Get(46127));
                        value = value.Replace(StringLookup.Get(46130), StringLookup.Get(46143));
                        value = value.Replace(StringLookup.Get(46146), StringLookup.Get(46159));
                        value = value.Replace(StringLookup.Get(46162), StringLookup.Get(46175));
                        value = value.Replace(StringLookup.Get(46178), StringLookup.Get(46191));
                        value = value.Replace(StringLookup.Get(46194), StringLookup.Get(46207));
                        value = value.Replace(StringLookup.Get(46210), StringLookup.Get(46223));
                        value = value.Replace(StringLookup.Get(46226), StringLookup.Get(46239));
                        value = value.Replace(StringLookup.Get(46242), StringLookup.Get(46255));
                        value = value.Replace(StringLookup.Get(46258), StringLookup.Get(46271));
                        value = value.Replace(StringLookup.Get(46274), StringLookup.Get(46287));
                        value = value.Replace(StringLookup.Get(46290), StringLookup.Get(46303));
                        value = value.Replace(StringLookup.Get(46306), StringLookup.Get(46319));
                        value = value.Replace(StringLookup.Get(46322), StringLookup.Get(46335));
                        value = value.Replace(StringLookup.Get(46338), StringLookup.Get(46351));
                        value = value.Replace(StringLookup.Get(46354), StringLookup.Get(46367));
                        value = value.Replace(StringLookup.Get(46370), StringLookup.Get(46383));
                        value = value.Replace(StringLookup.Get(46386), StringLookup.Get(46399));
                        value = value.Replace(StringLookup.Get(46402), StringLookup.Get(46415));
                        value = value.Replace(StringLookup.Get(46418), StringLookup.Get(46431));
                        value = value.Replace(StringLookup.Get(46434), StringLookup.Get(46447));
                        value = value.Replace(StringLookup.Get(46450), StringLookup.Get(46463));
                        value = value.Replace(StringLookup.Get(46466), StringLookup.Get(46479));
                        value = value.Replace(StringLookup.Get(46482), StringLookup.Get(46495));
                        value = value.Replace(StringLookup.Get(46498), StringLookup.Get(46511));
                        // Where a new pair goes matters. Placed before a pair whose search string
                        // can occur in its output, it feeds that pair; placed after, its output is
                        // left as written unless the final steps match it.
                        value = value.Replace(StringLookup.Get(46514), StringLookup.Get(46527));
                        value = value.Replace(StringLookup.Get(46530), StringLookup.Get(46543));
                        value = value.Replace(StringLookup.Get(46546), StringLookup.Get(46559));
                        value = value.Replace(StringLookup.Get(46562), StringLookup.Get(46575));
                        value = value.Replace(StringLookup.Get(46578), StringLookup.Get(46591));
                        value = value.Replace(StringLookup.Get(46594), StringLookup.Get(46607));
                        value = value.Replace(StringLookup.Get(46610), StringLookup.Get(46623));
                        value = value.Replace(StringLookup.Get(46626), StringLookup.Get(46639));
                        value = value.Replace(StringLookup.Get(46642), StringLookup.Get(46655));
                        value = value.Replace(StringLookup.Get(46658), StringLookup.Get(46671));
                        value = value.Replace(StringLookup.Get(46674), StringLookup.Get(46687));
                        value = value.Replace(StringLookup.Get(46690), StringLookup.Get(46703));
                        value = value.Replace(StringLookup.Get(46706), StringLookup.Get(46719));
                        value = value.Replace(StringLookup.Get(46722), StringLookup.Get(46735));
                        value = value.Replace(StringLookup.Get(46738), StringLookup.Get(46751));
                        value = value.Replace(StringLookup.Get(46754), StringLookup.Get(46767));
                        value = value.Replace(StringLookup.Get(46770), StringLookup.Get(46783));
                        value = value.Replace(StringLookup.Get(46786), StringLookup.Get(46799));
                        value = value.Replace(StringLookup.Get(46802), StringLookup.Get(46815));
                        value = value.Replace(StringLookup.Get(46818), StringLookup.Get(46831));
                        value = value.Replace(StringLookup.Get(46834), StringLookup.Get(46847));
                        value = value.Replace(StringLookup.Get(46850), StringLookup.Get(46863));
                        value = value.Replace(StringLookup.Get(46866), StringLookup.Get(46879));
                        value = value.Replace(StringLookup.Get(46882), StringLookup.Get(46895));
                        value = value.Replace(StringLookup.Get(46898), StringLookup.Get(46911));
                        value = value.Replace(StringLookup.Get(46914), StringLookup.Get(46927));
                        value = value.Replace(StringLookup.Get(46930), StringLookup.Get(46943));
                        value = value.Replace(StringLookup.Get(46946), StringLookup.Get(46959));
                        value = value.Replace(StringLookup.Get(46962), StringLookup.Get(46975));
                        value = value.Replace(StringLookup.Get(46978), StringLookup.Get(46991));
                        value = value.Replace(StringLookup.Get(46994), StringLookup.Get(47007));
                        value = value.Replace(StringLookup.Get(47010), StringLookup.Get(47023));
                        value = value.Replace(StringLookup.Get(47026), StringLookup.Get(47039));
                        value = value.Replace(StringLookup.Get(47042), StringLookup.Get(47055));
                        value = value.Replace(StringLookup.Get(47058), StringLookup.Get(47071));
                        value = value.Replace(StringLookup.Get(47074), StringLookup.Get(47087));
                        value = value.Replace(StringLookup.Get(47090), StringLookup.Get(47103));
                        value = value.Replace(StringLookup.Get(47106), StringLookup.Get(47119));
                        value = value.Replace(StringLookup.Get(47122), StringLookup.Get(47135));
                        value = value.Replace(StringLookup.Get(47138), StringLookup.Get(47151));
                        value = value.Replace(StringLookup.Get(47154), StringLookup.Get(47167));
                        value = value.Replace(StringLookup.Get(47170), StringLookup.Get(47183));
                        value = value.Replace(StringLookup.Get(47186), StringLookup.Get(47199));
                        value = value.Replace(StringLookup.Get(47202), StringLookup.Get(47215));
                        value = value.Replace(StringLookup.Get(47218), StringLookup.Get(47231));
                        value = value.Replace(StringLookup.Get(47234), StringLookup.Get(47247));
                        value = value.Replace(StringLookup.Get(47250), StringLookup.Get(47263));
                        value = value.Replace(StringLookup.Get(47266), StringLookup.Get(47279));
                        value = value.Replace(StringLookup.Get(47282), StringLookup.Get(47295));
                        value = value.Replace(StringLookup.Get(47298), StringLookup.Get(47311));
                        value = value.Replace(StringLookup.Get(47314), StringLookup.Get(47327));
                        value = value.Replace(StringLookup.Get(47330), StringLookup.Get(47343));
                        value = value.Replace(StringLookup.Get(47346), StringLookup.Get(47359));
                        value = value.Replace(StringLookup.Get(47362), StringLookup.Get(47375));
                        value = value.Replace(StringLookup.Get(47378), StringLookup.Get(47391));
                        value = value.Replace(StringLookup.Get(47394), StringLookup.Get(47407));
                        value = value.Replace(StringLookup.Get(47410), StringLookup.Get(47423));
                        value = value.Replace(StringLookup.Get(47426), StringLookup.Get(47439));
                        value = value.Replace(StringLookup.Get(47442), StringLookup.Get(47455));
                        value = value.Replace(StringLookup.Get(47458), StringLookup.Get(47471));
                        value = value.Replace(StringLookup.Get(47474), StringLookup.Get(47487));
                        value = value.Replace(StringLookup.Get(47490), StringLookup.Get(47503));
                        value = value.Replace(StringLookup.Get(47506), StringLookup.Get(47519));
                        value = value.Replace(StringLookup.Get(47522), StringLookup.Get(47535));
                        value = value.Replace(StringLookup.Get(47538), StringLookup.Get(47551));
                        value = value.Replace(StringLookup.Get(47554), StringLookup.Get(47567));
                        value = value.Replace(StringLookup.Get(47570), StringLookup.Get(47583));
                        value = value.Replace(StringLookup.Get(47586), StringLookup.Get(47599));
                        value = value.Replace(StringLookup.Get(47602), StringLookup.Get(47615));
                        // This is the last pair in the regular run. The two deletions, the rewrite
                        // and the marker removal that follow still act on whatever this pair
                        // writes.
                        value = value.Replace(StringLookup.Get(47618), StringLookup.Get(47631));
                        // Unlike the pairs above, this replacement value sits at its own lookup
                        // slot spacing, so its length is not tied to the others.
                        value = value.Replace(StringLookup.Get(47634), StringLookup.Get(47653));
                        // This deletion and the next follow every substitution above. They remove
                        // their search strings wherever they appear at this point, including in
                        // text that earlier pairs wrote.
                        value = value.Replace(StringLookup.Get(47656), "");
                        // This slot is also a replacement in the second list. Only one list runs
                        // per call, so that branch leaves this text in its output while this
                        // branch removes it.
                        value = value.Replace(StringLookup.Get(47675), "");
                        // This step runs after every pair above, so it also catches matches the
                        // list itself produced.
                        value = value.Replace(StringLookup.Get(7544), StringLookup.Get(28003));
                        // The gating marker is removed last. Removing it earlier would not change
                        // the gate, which was already checked, but would hide it from the pairs in
                        // between.
                        value = value.Replace(StringLookup.Get(44056), "");
                    }
                }
                else if (value.IndexOf(StringLookup.Get(34435), 0) >= 0)
                {
                    // Many pairs here map onto the same replacement values as the first list. The
                    // two lists therefore yield matching output for equivalent sequences in the
                    // two kinds of text.
                    value = value.Replace(StringLookup.Get(47678), StringLookup.Get(47675));
                    // This branch does no decoding and has no inner gate, so every pair runs on
                    // the caller's text as given whenever the marker is found. The marker check
                    // uses the culture-sensitive, case-sensitive overload, like the first list's
                    // inner gate.
                    value = value.Replace(StringLookup.Get(47689), StringLookup.Get(44850));
                    value = value.Replace(StringLookup.Get(47700), StringLookup.Get(44866));
                    value = value.Replace(StringLookup.Get(47711), StringLookup.Get(44882));
                    value = value.Replace(StringLookup.Get(47722), StringLookup.Get(44898));
                    value = value.Replace(StringLookup.Get(47733), StringLookup.Get(44914));
                    value = value.Replace(StringLookup.Get(47744), StringLookup.Get(44930));
                    value = value.Replace(StringLookup.Get(47755), StringLookup.Get(44959));
                    value = value.Replace(StringLookup.Get(47766), StringLookup.Get(44975));
                    value = value.Replace(StringLookup.Get(47777), StringLookup.Get(44991));
                    value = value.Replace(StringLookup.Get(47788), StringLookup.Get(45007));
                    value = value.Replace(StringLookup.Get(47799), StringLookup.Get(45023));
                    // As in the first list, some matches are deleted rather than replaced.
                    value = value.Replace(StringLookup.Get(47810), "");
                    value = value.Replace(StringLookup.Get(47821), StringLookup.Get(45087));
                    value = value.Replace(StringLookup.Get(47832), StringLookup.Get(45103));
                    value = value.Replace(StringLookup.Get(47843), StringLookup.Get(45119));
                    value = value.Replace(StringLookup.Get(47854), StringLookup.Get(45135));
                    value = value.Replace(StringLookup.Get(47865), StringLookup.Get(45151));
                    value = value.Replace(StringLookup.Get(47876), StringLookup.Get(45167));
                    value = value.Replace(StringLookup.Get(47887), "");
                    value = value.Replace(StringLookup.Get(47898), StringLookup.Get(45199));
                    value = value.Replace(StringLookup.Get(47909), StringLookup.Get(45215));
                    value = value.Replace(StringLookup.Get(47920), StringLookup.Get(44722));
                    value = value.Replace(StringLookup.Get(47931), StringLookup.Get(45231));
                    value = value.Replace(StringLookup.Get(47942), StringLookup.Get(45247));
                    value = value.Replace(StringLookup.Get(47953), StringLookup.Get(45263));
                    value = value.Replace(StringLookup.Get(47964), StringLookup.Get(45279));
                    value = value.Replace(StringLookup.Get(47975), StringLookup.Get(45295));
                    value = value.Replace(StringLookup.Get(47986), StringLookup.Get(45311));
                    value = value.Replace(StringLookup.Get(47997), StringLookup.Get(45327));
                    // This pair and the first one in the list both produce the text that the first
                    // list deletes near its end. In this branch nothing removes it, so it stays in
                    // the output.
                    value = value.Replace(StringLookup.Get(48008), StringLookup.Get(47675));
                    value = value.Replace(StringLookup.Get(48019), StringLookup.Get(45359));
                    value = value.Replace(StringLookup.Get(48030), StringLookup.Get(45375));
                    value = value.Replace(StringLookup.Get(48041), StringLookup.Get(45391));
                    value = value.Replace(StringLookup.Get(48052), StringLookup.Get(45407));
                    // Every pair in this branch runs on each call that passes the gate. Each costs
                    // one full scan of the text even when it matches nothing.
                    value = value.Replace(StringLookup.Get(48063), StringLookup.Get(45423));
                    value = value.Replace(StringLookup.Get(48074), StringLookup.Get(45439));
                    value = value.Replace(StringLookup.Get(48085), "");
                    value = value.Replace(StringLookup.Get(48096), StringLookup.Get(45471));
                    value = value.Replace(StringLookup.Get(48107), StringLookup.Get(45487));
                    value = value.Replace(StringLookup.Get(48118), StringLookup.Get(45503));
                    value = value.Replace(StringLookup.Get(48129), StringLookup.Get(45519));
                    value = value.Replace(StringLookup.Get(48140), StringLookup.Get(45535));
                    value = value.Replace(StringLookup.Get(48151), StringLookup.Get(45583));
                    // In this run of deletions each search string is removed in turn. Because
                    // deletion only shortens the text, a later deletion in the run may match
                    // across the join that an earlier one left.
                    value = value.Replace(StringLookup.Get(48162), "");
                    value = value.Replace(StringLookup.Get(48173), "");
                    value = value.Replace(StringLookup.Get(48184), "");
                    value = value.Replace(StringLookup.Get(48195), "");
                    value = value.Replace(StringLookup.Get(48206), "");
                    value = value.Replace(StringLookup.Get(48217), "");
                    value = value.Replace(StringLookup.Get(48228), "");
                    value = value.Replace(StringLookup.Get(48239), StringLookup.Get(44229));
                    value = value.Replace(StringLookup.Get(48250), "");
                    value = value.Replace(StringLookup.Get(48261), "");
                    // Replacement values here may come from lookup slots outside both lists.
                    // Changing such a shared slot changes other callers as well.
                    value = value.Replace(StringLookup.Get(48272), StringLookup.Get(15632));
                    // A deleted string can come back only if a later pair writes it. This second
                    // run therefore works on what the pairs before it left, not on the caller's
                    // original text.
                    value = value.Replace(StringLookup.Get(48283), "");
                    value = value.Replace(StringLookup.Get(48294), "");
                    value = value.Replace(StringLookup.Get(48305), "");
                    value = value.Replace(StringLookup.Get(48316), "");
                    value = value.Replace(StringLookup.Get(48327), "");
                    value = value.Replace(StringLookup.Get(48338), "");
                    value = value.Replace(StringLookup.Get(48349), "");
                    value = value.Replace(StringLookup.Get(48360), "");
                    value = value.Replace(StringLookup.Get(48371), "");
                    value = value.Replace(StringLookup.Get(48382), StringLookup.Get(44482));
                    value = value.Replace(StringLookup.Get(48393), "");
                    value = value.Replace(StringLookup.Get(48404), "");
                    value = value.Replace(StringLookup.Get(48415), "");
                    // From here on, many replacements come from slots the first list does not use.
                    // This branch's output can thus differ in form from anything the first list
                    // writes for equivalent input.
                    value = value.Replace(StringLookup.Get(48426), StringLookup.Get(48437));
                    value = value.Replace(StringLookup.Get(48440), StringLookup.Get(7541));
                    value = value.Replace(StringLookup.Get(48451), StringLookup.Get(48462));
                    value = value.Replace(StringLookup.Get(48465), StringLookup.Get(48476));
                    // This writes the text that the first list rewrites in its closing steps. This
                    // branch has no such step, so here it stays as written.
                    value = value.Replace(StringLookup.Get(48479), StringLookup.Get(7544));
                    value = value.Replace(StringLookup.Get(48490), StringLookup.Get(48501));
                    value = value.Replace(StringLookup.Get(48506), StringLookup.Get(48517));
                    // Several replacements from here on come from low-numbered slots that no pair
                    // in this branch uses as a search string. No later step in this call rewrites
                    // those outputs.
                    value = value.Replace(StringLookup.Get(48520), StringLookup.Get(34248));
                    value = value.Replace(StringLookup.Get(48531), StringLookup.Get(48542));
                    value = value.Replace(StringLookup.Get(48545), StringLookup.Get(48556));
                    value = value.Replace(StringLookup.Get(48559), StringLookup.Get(48570));
                    // This step writes the branch's own gating marker into the text. That has no
                    // effect on the branch, since the gate is not checked again.
                    value = value.Replace(StringLookup.Get(48573), StringLookup.Get(34435));
                    value = value.Replace(StringLookup.Get(48584), StringLookup.Get(3188));
                    value = value.Replace(StringLookup.Get(48595), StringLookup.Get(34254));
                    value = value.Replace(StringLookup.Get(48606), StringLookup.Get(34535));
                    // This step produces the first list's gating marker. Because this is the else
                    // branch, the first list does not run on this text in the same call.
                    value = value.Replace(StringLookup.Get(48617), StringLookup.Get(44056));
                    value = value.Replace(StringLookup.Get(48628), StringLookup.Get(34382));
                    // These replacement slots are used nowhere else in this method. Their output
                    // is therefore changed later only if it happens to contain a later pair's
                    // search string.
                    value = value.Replace(StringLookup.Get(48639), StringLookup.Get(48650));
                    value = value.Replace(StringLookup.Get(48653), StringLookup.Get(48664));
                    value = value.Replace(StringLookup.Get(48667), StringLookup.Get(48678));
                    // Like the earlier deletions, this joins the text on either side of each
                    // match, so the pairs after it may match across the gap.
                    value = value.Replace(StringLookup.Get(48681), "");
                    // This pair runs again as the branch's final step. Whatever the pairs in
                    // between write that matches its search string is converted too.
                    value = value.Replace(StringLookup.Get(48692), StringLookup.Get(47615));
                    // The replacements here are first-list slots taken out of their first-list
                    // order. What decides the result is the order of these calls, not where each
                    // replacement sits in the first list.
                    value = value.Replace(StringLookup.Get(48703), StringLookup.Get(45807));
                    value = value.Replace(StringLookup.Get(48714), StringLookup.Get(44594));
                    value = value.Replace(StringLookup.Get(48725), StringLookup.Get(45791));
                    value = value.Replace(StringLookup.Get(48736), StringLookup.Get(45823));
                    value = value.Replace(StringLookup.Get(48747), StringLookup.Get(45839));
                    value = value.Replace(StringLookup.Get(48758), StringLookup.Get(46015));
                    value = value.Replace(StringLookup.Get(48769), StringLookup.Get(46031));
                    value = value.Replace(StringLookup.Get(48780), StringLookup.Get(44786));
                    // This repeats an earlier pair. It only has an effect if a step in between
                    // produced that search string again.
                    value = value.Replace(StringLookup.Get(47975), StringLookup.Get(45295));
                    // Pairs after the repeated step above see its output. Moving that repeat
                    // earlier or later changes which of these pairs can match what it writes.
                    value = value.Replace(StringLookup.Get(48791), StringLookup.Get(46735));
                    value = value.Replace(StringLookup.Get(48802), StringLookup.Get(46751));
                    value = value.Replace(StringLookup.Get(48813), StringLookup.Get(47007));
                    value = value.Replace(StringLookup.Get(48824), StringLookup.Get(47023));
                    value = value.Replace(StringLookup.Get(48835), StringLookup.Get(47135));
                    value = value.Replace(StringLookup.Get(48846), StringLookup.Get(47151));
                    value = value.Replace(StringLookup.Get(48857), StringLookup.Get(47199));
                    value = value.Replace(StringLookup.Get(48868), StringLookup.Get(47215));
                    value = value.Replace(StringLookup.Get(48879), StringLookup.Get(47359));
                    value = value.Replace(StringLookup.Get(48890), StringLookup.Get(47375));
                    value = value.Replace(StringLookup.Get(48901), StringLookup.Get(45039));
                    // This is the last distinct pair; only the repeated pair follows it. Anything
                    // written here that matches that pair's search string is converted as well.
                    value = value.Replace(StringLookup.Get(48912), StringLookup.Get(47599));
                    // This repeats an earlier pair as well. Only matches created by the
                    // intervening steps are still left to replace.
                    value = value.Replace(StringLookup.Get(48692), StringLookup.Get(47615));
                }
            }
            catch { }
        }
    }
}
