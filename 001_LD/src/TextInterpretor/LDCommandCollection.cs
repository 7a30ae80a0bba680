/*
 * Adds two commands to the text interpreter. 's' appends a Korean particle chosen by the last
 * character of the text, and 'P' returns a literal percent sign. LDSentenceProcessor builds its
 * command map from this collection.
 */
namespace TextInterpretor
{
    using System;
    using System.Collections.Generic;

    public class LDCommandCollection : CommandCollection
    {
        /// <summary>
        /// Lookup list for the suffix command: a final character found here takes the first form of
        /// each pair, and any other character takes the second.
        /// </summary>
        private List<char> ltNoSurffixeCharacters = new List<char>("가갸거겨고교구규그기개걔게계과괘궈궤괴귀긔까꺄꺼껴꼬꾜꾸뀨끄끼깨꺠께꼐꽈꽤꿔꿰꾀뀌끠나냐너녀노뇨누뉴느니내냬네녜놔놰눠눼뇌뉘늬다댜더뎌도됴두듀드디대댸데뎨돠돼둬뒈되뒤듸따땨떠뗘또뚀뚜뜌뜨띠때떄떼뗴똬뙈뚸뛔뙤뛰띄라랴러려로료루류르리래럐레례롸뢔뤄뤠뢰뤼릐마먀머며모묘무뮤므미매먜메몌뫄뫠뭐뭬뫼뮈믜바뱌버벼보뵤부뷰브비배뱨베볘봐봬붜붸뵈뷔븨빠뺘뻐뼈뽀뾰뿌쀼쁘삐빼뺴뻬뼤뽜뽸뿨쀄뾔쀠쁴사샤서셔소쇼수슈스시새섀세셰솨쇄숴쉐쇠쉬싀싸쌰써쎠쏘쑈쑤쓔쓰씨쌔썌쎄쎼쏴쐐쒀쒜쐬쒸씌아야어여오요우유으이애얘에예와왜워웨외위의자쟈저져조죠주쥬즈지재쟤제졔좌좨줘줴죄쥐즤짜쨔쩌쪄쪼쬬쭈쮸쯔찌째쨰쩨쪠쫘쫴쭤쮀쬐쮜쯰차챠처쳐초쵸추츄츠치채챼체쳬촤쵀춰췌최취츼카캬커켜코쿄쿠큐크키캐컈케켸콰쾌쿼퀘쾨퀴킈타탸터텨토툐투튜트티태턔테톄톼퇘퉈퉤퇴튀틔파퍄퍼펴포표푸퓨프피패퍠페폐퐈퐤풔풰푀퓌픠하햐허혀호효후휴흐히해햬헤혜화홰훠훼회휘희2459".ToString().ToCharArray());

        public override void OnInitialize()
        {
            base.OnInitialize();

            RegisterCommand('s', "Suffix", Command_Korean_Suffix, true);
            RegisterCommand('P', string.Empty, Command_Percent_Default, false);
        }

        public virtual string Command_Korean_Suffix(CallbackPackage kCallbackPackage)
        {
            // Empty text or a missing sub-key returns the text unchanged.
            if (string.IsNullOrEmpty(kCallbackPackage.strCallbackText))
                return kCallbackPackage.strCallbackText;

            if (string.IsNullOrEmpty(kCallbackPackage.strSubOpionalKey))
                return kCallbackPackage.strCallbackText;

            Char[] surffix_array = null;
            // Key s0 picks 는/은, s1 picks 가/이, and any other non-empty key falls back to 를/을.
            if (kCallbackPackage.strSubOpionalKey == "s0")
                surffix_array = new Char[2]{ '는', '은' };
            else if (kCallbackPackage.strSubOpionalKey == "s1")
                surffix_array = new Char[2] { '가', '이' };
            else
                surffix_array = new Char[2] { '를', '을' };

            // Only the last character is checked. "사과" with s1 ends in '과', which is in the list,
            // so the result is "사과가"; "책" with s0 ends in '책', which is not, so the result is
            // "책은".
            return kCallbackPackage.strCallbackText + (ltNoSurffixeCharacters.FindIndex(delegate(char x) { return x == kCallbackPackage.strCallbackText.Substring(kCallbackPackage.strCallbackText.Length - 1, 1)[0]; }) >= 0 ? surffix_array[0].ToString() : surffix_array[1].ToString());
        }

        public virtual string Command_Percent_Default(CallbackPackage kCallbackPackage)
        {
            // The input is ignored; the 'P' command always yields "%".
            return "%";
        }
    }
}
