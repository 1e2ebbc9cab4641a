/*
 * Turns key data into a table of numbered feature flags held in SessionState.ValidFlags. Parse
 * loads the key details, clears flags 1 to 99, then reads SessionState.FooterText: if it begins
 * with a fixed 13-character prefix, the rest either switches every flag on or is read as
 * two-character codes. GetFeatureCodes maps each code to a flag number and builds that map once
 * per process. Parse overwrites SessionState.FooterText and SessionState.HeaderText as it runs, so
 * other code reading them afterwards sees the trimmed remainder and the last code read.
 */
using System;
using System.Collections.Generic;
using App.Records;

namespace KeyParsing
{

    internal class KeyParser
    {
        /// <summary>
        /// Code-to-flag map shared by all instances, built on the first GetFeatureCodes call and
        /// reused after that.
        /// </summary>
        private static Dictionary<string, int> featureCodes;

        /// <summary>
        /// Any exception inside is caught and ignored, so Parse never throws; flags already set
        /// before the failure stay set.
        /// </summary>
        public void Parse()
        {
            try
            {
                // LoadKeyInfo must run first, since the FooterText tested below is read only after
                // it returns.
                KeyStorage.KeyInfoReader.LoadKeyInfo();
                // Only indices 1 to 99 are reset; index 0 is never touched by this method.
                for (int i = 1; i <= 99; i++)
                {
                    SessionState.ValidFlags[i] = false;
                }
                // The length must be strictly greater than 13, so text that is just the prefix
                // leaves every flag off.
                if ((SessionState.FooterText.Length > 13) && (SessionState.FooterText.Substring(0, 13) == Resources.StringDecoder.Decode(-1944616155 ^ -1944624655)))
                {
                    // FooterText keeps only what follows the prefix, and this trimmed value stays
                    // in SessionState after Parse returns.
                    SessionState.FooterText = SessionState.FooterText.Substring(13);
                    // One fixed remainder value enables all 99 flags instead of being read as
                    // codes.
                    if (SessionState.FooterText == Resources.StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232551884))
                    {
                        for (int i = 1; i <= 99; i++)
                        {
                            SessionState.ValidFlags[i] = true;
                        }

                    }

                    else
                    {
                        // Walks the remainder two characters at a time, with i on odd values. For
                        // a remainder "ABCDE", "AB" and "CD" are looked up, then Substring(4, 2)
                        // throws at i = 5; the catch absorbs it after the earlier pairs have been
                        // applied.
                        for (int i = 1; i <= SessionState.FooterText.Length; i = i + 2)
                        {
                            // Each pair is also written to SessionState.HeaderText, so when the
                            // loop ends it holds the last pair read.
                            SessionState.HeaderText = SessionState.FooterText.Substring(i - 1, 2);
                            string code = SessionState.HeaderText;
                            int flagIndex;
                            // Pairs not in the map are skipped without error.
                            if (code != null && GetFeatureCodes().TryGetValue(code, out flagIndex))
                            {
                                SessionState.ValidFlags[flagIndex] = true;
                            }
                        }
                    }
                }

            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Builds the map on first use from decoded strings and caches it in featureCodes, so later
        /// calls return the same instance.
        /// </summary>
        private static Dictionary<string, int> GetFeatureCodes()
        {
            if (featureCodes == null)
            {
                // The initial capacity of 49 matches the number of entries added below.
                Dictionary<string, int> codes = new Dictionary<string, int>(49);
                // Flag numbers run from 1 to 98 and not every number in that range has a code; Add
                // throws if two decoded keys are equal.
                codes.Add(Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695258982), 1);
                codes.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19559826), 2);
                codes.Add(Resources.StringDecoder.Decode(-845747266 ^ -845752448), 3);
                codes.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626379179), 4);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535364160), 5);
                codes.Add(Resources.StringDecoder.Decode(~1518635174 ^ -1518646505), 6);
                codes.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626333417), 7);
                codes.Add(Resources.StringDecoder.Decode(936446317 << 2 ^ -549140808), 8);
                codes.Add(Resources.StringDecoder.Decode(~-836359424 ^ 836319211), 10);
                codes.Add(Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952921625), 21);
                codes.Add(Resources.StringDecoder.Decode(463176879 ^ 463169419), 22);
                codes.Add(Resources.StringDecoder.Decode(-1833269755 ^ -1833278167), 23);
                codes.Add(Resources.StringDecoder.Decode(378943817 ^ 378985085), 24);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136626211), 25);
                codes.Add(Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718740910), 26);
                codes.Add(Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474799701), 27);
                codes.Add(Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218710814), 28);
                codes.Add(Resources.StringDecoder.Decode(951930285 ^ 951955185), 29);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149375939), 30);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36433032), 40);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100579785), 41);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511252304), 43);
                codes.Add(Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474799773), 50);
                codes.Add(Resources.StringDecoder.Decode(-758617702 ^ -758609386), 60);
                codes.Add(Resources.StringDecoder.Decode(378943817 ^ 378985181), 64);
                // Several distinct codes can set the same flag, as the three codes here all map to
                // 64.
                codes.Add(Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551469447), 64);
                codes.Add(Resources.StringDecoder.Decode(-810081490 ^ -810041206), 64);
                codes.Add(Resources.StringDecoder.Decode(-15295715 ^ -15304527), 65);
                codes.Add(Resources.StringDecoder.Decode(629784192 >> 5 ^ 19705408), 66);
                codes.Add(Resources.StringDecoder.Decode(1321775076 ^ 1321749592), 70);
                codes.Add(Resources.StringDecoder.Decode(378943817 ^ 378985101), 71);
                codes.Add(Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591048876), 73);
                codes.Add(Resources.StringDecoder.Decode(-1461891257 ^ -1461867373), 73);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551406551), 75);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734161144), 80);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734161136), 81);
                codes.Add(Resources.StringDecoder.Decode(-1967494588 ^ -1967486544), 82);
                codes.Add(Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474799845), 83);
                codes.Add(Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735755038), 84);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247501552), 85);
                codes.Add(Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454476180), 86);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247501568), 87);
                codes.Add(Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591934529), 88);
                codes.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557299308), 89);
                codes.Add(Resources.StringDecoder.Decode(~-1508531829 ^ 1508555328), 90);
                codes.Add(Resources.StringDecoder.Decode(-1384095688 ^ -1384086524), 95);
                codes.Add(Resources.StringDecoder.Decode(-15295715 ^ -15302823), 96);
                codes.Add(Resources.StringDecoder.Decode(-1833269755 ^ -1833278903), 97);
                codes.Add(Resources.StringDecoder.Decode(-936252426 ^ -936308830), 98);
                // Assigned only after every entry is added, so featureCodes is never seen partly
                // filled on this thread.
                featureCodes = codes;
            }
            return featureCodes;
        }


    }
}
