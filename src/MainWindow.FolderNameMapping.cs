/*
 * Normalizes a file-name suffix for one of nine output formats and returns the suffix that format
 * uses. The caller passes the name by reference, and the form field formatIndex picks the
 * format. One branch per format runs two else-if chains over strings from StringLookup.Get. The
 * first chain can replace the caller's string with a standard form. The second chain reads that
 * result, lower-cased, and picks the suffix to return. outputKind only matters in the ninth
 * branch, where it chooses between two standard forms.
 */
using System;
using System.Windows.Forms;
using Resources;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Works in two passes on the same ccFile. Because ccFile is passed by ref, any replacement
        /// made by the first pass is visible to the caller, and the second pass sees the replaced
        /// value. The returned string is separate from ccFile and stays empty when nothing in the
        /// second pass matches. A null ccFile throws at the first EndsWith call inside any branch
        /// that runs. With formatIndex outside 1 to 9, no branch runs, ccFile is left untouched
        /// and the empty result comes back.
        /// </summary>
        private string SwapFileExtension(ref string ccFile)
        {
            // Result holder. Each branch writes it at most once, and only from its second chain,
            // so an unmatched name or unhandled format returns it unchanged.
            string err2 = string.Empty;

            // formatIndex is read as a format selector, and each value from 1 to 9 owns one
            // branch. Only one branch runs per call. Adding a format means adding a whole branch
            // with both chains, keeping the slot order of the other branches so the pairs line up.
            if (formatIndex == 1)
            {
                // First pass for format 1. The chain tests the original ccFile case-sensitively
                // against nine keys, and the first match replaces the whole string, not just its
                // ending, with a standard form shared by branches 1 to 8. Because this is an
                // else-if chain, order decides the result if one key is also an ending of another.
                // A name matching none of the keys passes through unchanged.
                if (ccFile.EndsWith(StringLookup.Get(31993)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32028)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32049)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32072)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(32091)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32135)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32122)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33246)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33268)))
                    ccFile = StringLookup.Get(33285);

                // Second pass for format 1. It lower-cases the possibly replaced name and maps
                // each standard form back to the key that produced it, so the two chains are
                // mirror images slot by slot. Example: an input ending in key 32028 becomes form
                // 27992, and if that lowered form ends with itself, this chain sets the result to
                // key 32028. The fifth slot also accepts the alternate form 33296, which the first
                // pass never produces, so a name already ending in it still gets a result.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(31993);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32028);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32049);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32072);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(32091);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32135);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32122);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33246);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33268);
            }
            else if (formatIndex == 2)
            {
                // Format 2 keeps the nine slots in the same order as format 1 but uses its own
                // keys. Only the keys change, and every replacement still points at the same nine
                // shared standard forms. Keys 32309 and 33351 from this branch are also used by
                // branch 9 as replacement values, so editing those strings affects both formats.
                if (ccFile.EndsWith(StringLookup.Get(32166)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32203)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32240)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32267)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(33305)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32309)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32288)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33338)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33351)))
                    ccFile = StringLookup.Get(33285);

                // Mirror of the format 2 first pass. For example, a name ending in key 32203 is
                // replaced by form 27992 above and comes back here as key 32203. Because the test
                // runs on the lower-cased name, an input already in standard form also gets a
                // result without being replaced, as long as only case differs.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(32166);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32203);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32240);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32267);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33305);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32309);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32288);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33338);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33351);
            }
            else if (formatIndex == 3)
            {
                // Format 3 first pass. It follows the same slot order, with key 33362 in the first
                // slot. Key 32424 in the seventh slot is reused by branches 5 and 6 in the same
                // slot, so changing that lookup string changes all three formats at once.
                if (ccFile.EndsWith(StringLookup.Get(33362)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32361)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32384)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32407)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(33399)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32441)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32424)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33436)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33453)))
                    ccFile = StringLookup.Get(33285);

                // Returns the format 3 key for whichever standard form the name now ends with. The
                // fifth slot again accepts either 33191 or 33296, so both endings produce key
                // 33399.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(33362);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32361);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32384);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32407);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33399);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32441);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32424);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33436);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33453);
            }
            else if (formatIndex == 4)
            {
                // Format 4 first pass. It uses the same shared standard forms, and its
                // seventh-slot key 32588 is reused by branch 7, which ties those two formats to
                // one lookup string.
                if (ccFile.EndsWith(StringLookup.Get(32458)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32499)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32536)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32571)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(33468)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32609)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32588)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33505)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33518)))
                    ccFile = StringLookup.Get(33285);

                // Reverse mapping for format 4. Each standard form points back to the branch's own
                // key, so a round trip through both chains returns the key that first matched,
                // provided the replaced form still matches here after lower-casing.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(32458);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32499);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32536);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32571);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33468);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32609);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32588);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33505);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33518);
            }
            else if (formatIndex == 5)
            {
                // Format 5 first pass. Its sixth-slot key 32690 is shared with branch 6 and its
                // seventh-slot key 32424 with branches 3 and 6, so formats 5 and 6 differ only in
                // the other slots.
                if (ccFile.EndsWith(StringLookup.Get(32628)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32651)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32664)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32677)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(33529)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32690)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32424)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33544)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33563)))
                    ccFile = StringLookup.Get(33285);

                // Reverse mapping for format 5. Here, too, the seventh slot returns the shared key
                // 32424, which also comes back from formats 3 and 6 for the same standard form.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(32628);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32651);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32664);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32677);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33529);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32690);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32424);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33544);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33563);
            }
            else if (formatIndex == 6)
            {
                // Format 6 first pass. It reuses keys 32690 and 32424 in slots six and seven, so a
                // name with those endings is replaced by the same standard forms as under format
                // 5.
                if (ccFile.EndsWith(StringLookup.Get(32709)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32746)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32761)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32774)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(33588)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32690)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32424)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33621)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33638)))
                    ccFile = StringLookup.Get(33285);

                // Reverse mapping for format 6. Because slots six and seven share keys with format
                // 5, the returned suffix for those two standard forms is the same under either
                // format.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(32709);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32746);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32761);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32774);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33588);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32690);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32424);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33621);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33638);
            }
            else if (formatIndex == 7)
            {
                // Format 7 first pass. It follows the same nine-slot pattern, and its seventh-slot
                // key 32588 is shared with format 4.
                if (ccFile.EndsWith(StringLookup.Get(32785)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32800)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32831)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32862)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(33653)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32873)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32588)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33680)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33697)))
                    ccFile = StringLookup.Get(33285);

                // Reverse mapping for format 7. It mirrors the chain above slot by slot, and the
                // fifth slot accepts the alternate form 33296 like the earlier branches.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(32785);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32800);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32831);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32862);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33653);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32873);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32588);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33680);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33697);
            }
            else if (formatIndex == 8)
            {
                // Format 8 first pass. This is the last branch that maps onto the shared standard
                // forms one for one, and all nine of its keys are used by no other branch here.
                if (ccFile.EndsWith(StringLookup.Get(32890)))
                    ccFile = StringLookup.Get(33138);
                else if (ccFile.EndsWith(StringLookup.Get(32909)))
                    ccFile = StringLookup.Get(27992);
                else if (ccFile.EndsWith(StringLookup.Get(32928)))
                    ccFile = StringLookup.Get(33165);
                else if (ccFile.EndsWith(StringLookup.Get(32945)))
                    ccFile = StringLookup.Get(33178);
                else if (ccFile.EndsWith(StringLookup.Get(33706)))
                    ccFile = StringLookup.Get(33191);
                else if (ccFile.EndsWith(StringLookup.Get(32985)))
                    ccFile = StringLookup.Get(33212);
                else if (ccFile.EndsWith(StringLookup.Get(32966)))
                    ccFile = StringLookup.Get(33229);
                else if (ccFile.EndsWith(StringLookup.Get(33725)))
                    ccFile = StringLookup.Get(33257);
                else if (ccFile.EndsWith(StringLookup.Get(33742)))
                    ccFile = StringLookup.Get(33285);

                // Reverse mapping for format 8. It returns this branch's own keys and follows the
                // same slot order and the same 33296 alternate in the fifth slot.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)))
                    err2 = StringLookup.Get(32890);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(32909);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(32928);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(32945);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33706);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(32985);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(32966);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33725);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33742);
            }
            else if (formatIndex == 9)
            {
                // Format 9 breaks the pattern of branches 1 to 8. Several slots replace the name
                // with strings other than the shared standard forms, and three slots choose
                // between two replacements based on outputKind. The second chain below still
                // tests the shared forms plus extra alternates, so whether a replaced value yields
                // a result depends on how those strings end.
                if (ccFile.EndsWith(StringLookup.Get(33010)))
                {
                    // outputKind is read here but never written in this method. A count of
                    // exactly 15 picks form 33767, and any other value, including 0 or a larger
                    // count, picks form 33778.
                    if (outputKind == 15)
                        ccFile = StringLookup.Get(33767);
                    else
                        ccFile = StringLookup.Get(33778);
                }
                else if (ccFile.EndsWith(StringLookup.Get(33019)))
                    ccFile = StringLookup.Get(27749);
                else if (ccFile.EndsWith(StringLookup.Get(33052)))
                    ccFile = StringLookup.Get(33805);
                else if (ccFile.EndsWith(StringLookup.Get(33083)))
                {
                    // Same outputKind test as the first slot: 15 gives form 33818, and anything
                    // else gives 33829.
                    if (outputKind == 15)
                        ccFile = StringLookup.Get(33818);
                    else
                        ccFile = StringLookup.Get(33829);
                }
                else if (ccFile.EndsWith(StringLookup.Get(33842)) || ccFile.EndsWith(StringLookup.Get(33861)))
                {
                    // Two different endings, 33842 and 33861, lead to the same replacement, which
                    // depends on outputKind. Only 33842 is handed back by the second chain, so
                    // a name that came in ending in 33861 returns 33842 when it matches.
                    if (outputKind == 15)
                        ccFile = StringLookup.Get(33878);
                    else
                        ccFile = StringLookup.Get(33887);
                }
                else if (ccFile.EndsWith(StringLookup.Get(33119)))
                    ccFile = StringLookup.Get(32309);
                else if (ccFile.EndsWith(StringLookup.Get(33106)))
                    ccFile = StringLookup.Get(33908);
                else if (ccFile.EndsWith(StringLookup.Get(33925)))
                    ccFile = StringLookup.Get(33936);
                else if (ccFile.EndsWith(StringLookup.Get(33947)))
                    ccFile = StringLookup.Get(33351);

                // Reverse mapping for format 9. The first and fourth slots accept an extra
                // alternate, 33966 or 33977, next to the shared form, and the fifth slot accepts
                // 33296 as in the other branches. The test still runs on the lower-cased name in
                // the current culture, so case in the standard strings matters to whether a slot
                // can match.
                if (ccFile.ToLower().EndsWith(StringLookup.Get(33138)) || ccFile.ToLower().EndsWith(StringLookup.Get(33966)))
                    err2 = StringLookup.Get(33010);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(27992)))
                    err2 = StringLookup.Get(33019);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33165)))
                    err2 = StringLookup.Get(33052);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33977)) || ccFile.ToLower().EndsWith(StringLookup.Get(33178)))
                    err2 = StringLookup.Get(33083);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33191)) || ccFile.ToLower().EndsWith(StringLookup.Get(33296)))
                    err2 = StringLookup.Get(33842);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33212)))
                    err2 = StringLookup.Get(33119);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33229)))
                    err2 = StringLookup.Get(33106);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33257)))
                    err2 = StringLookup.Get(33925);
                else if (ccFile.ToLower().EndsWith(StringLookup.Get(33285)))
                    err2 = StringLookup.Get(33947);
            }
            // Returns the suffix chosen for the format, or the empty string when no branch ran or
            // no ending matched. Whatever the result, any replacement written to ccFile in the
            // first pass has already reached the caller.
            return err2;
        }
    }
}
