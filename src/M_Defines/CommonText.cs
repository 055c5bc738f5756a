/*
 * Supplies the user-facing strings for the UI. GetText maps a numeric index to fixed text, and its
 * overload fills a caller-given value into a template. The other helpers build or detect the
 * bracketed color markup that these strings use. A color section opens with a bracketed hex code
 * and closes with [-], which is the form SetTextColor writes and isColorText looks for.
 * FindTagText applies the same markup to words that start with # or @. No state is kept between
 * calls, so the methods can be called in any order.
 */
using UnityEngine;

namespace M_Defines
{
    public static class CommonText
    {
        /// <summary>
        /// Looks up a fixed message or button label by index. The indices used are 1 to 35, 995 to
        /// 998 and 999 to 1010. Any other value, including 0 and negatives, yields an empty string
        /// rather than an error.
        /// </summary>
        public static string GetText(int index)
        {

            // Empty is the result for every index the chain below does not match, so callers must
            // treat an empty string as not found.
            string text = string.Empty;

            // The chain is tested top to bottom and stops at the first equal index. Line breaks
            // inside the texts are a mix of \n and \r\n, kept exactly as written.
            if (index == 1)
                text = "선물이 도착했습니다!";
            else if (index == 2)
                text = "조금만 더 기다려주세요!";
            else if (index == 3)
                text = "이미 모든 선물을 증정 받았습니다.\n" +
                        "내일 다시 만나요 :D";
            else if (index == 4)
                text = "갤러리에 새로운 사진이\n" +
                        "저장되었습니다.";
            else if (index == 5)
                text = "죄송합니다.\n\n " +
                       "구매된 개별 아이템이 있어\n" +
                       "현재 SET 구매가 불가능합니다.";
            else if (index == 6)
                text = "개별 아이템 구매 시,\n" +
                       "SET 구매시에만 받을 수 있는\n" +
                       "할인 혜택을 받을 수 없게됩니다.\n\n" +
                       "계속 구매하시겠습니까?";
            else if (index == 7)
                text = "첫 번째 업데이트를 시작합니다.";

            else if (index == 8)
                text = "운명의 기회를 놓칠 수도 있습니다.\n" +
                        "바로 노멀엔딩을 선택하시겠습니까?";

            else if (index == 9)
                text = "그와의 통화를 종료하시겠습니까?\n" +
                       "\n" +
                       "※지금 종료해도 배터리는 그대로 차감됩니다.";

            else if (index == 10)
                text = "[보관함]의 해당 스페셜톡을 통해\n다른 남주와의 스토리도\n확인할 수 있습니다.";
            else if (index == 11)
                text = "해당 대화방을\n오픈하시겠습니까?";

            else if (index == 12)
                text = "그와의 통화를 종료하시겠습니까?\n" +
                       "\n" +
                       "※통화기록에서 언제든지\n" +
                       "다시 확인할 수 있습니다.";
            else if (index == 13)
                text = "골드가 부족합니다. \n충전소로 이동하겠습니다.";

            else if (index == 14)
                text = "두 번째 업데이트를 시작합니다.";
            else if (index == 15)
                text = "업데이트가 완료되었습니다.";

            else if (index == 16)
                text = "정해진 시간 대에 전화를 걸어\n" +
                       "그와의 통화를 진행해주세요!\n" +
                       "\n" +
                       "그 이후에 다시 듣기가 가능해집니다.";
            else if (index == 17)
                text = "이야기를 멈추고\n잠시 나가시겠습니까?\n\n" +
                       "※돌아오면 현재부분 다음부터\n" +
                       "이어서 진행됩니다.";
            else if (index == 18)
                text = "구매를 완료하였습니다.";

            else if (index == 19)
                text = "배경화면 등록이 완료 되었습니다.";

            else if (index == 20)
                text = "[보관함]의 해당 스페셜톡을 통해\n" +
                       "다른 남주와의 스토리도\n확인할 수 있습니다.";
            else if (index == 21)
                text = "이게모냐ㅋ고맙다";

            else if (index == 22)
                text = "이야기를 멈추고\n" +
                       "정말 나가시겠습니까?\n" +
                       "\n" +
                       "※재시작시 처음부터 진행됩니다.";

            else if (index == 23)
                text = "이야기를 멈추고\n정말 나가시겠습니까?\n\n" +
                       "※엔딩스토리는 사진첩에서\n" +
                       "다시 확인할 수 있습니다.";
            else if (index == 24)
                text = "아직은 선택할 수 없습니다.";

            //Goods 1~4
            else if (index == 25)
                text = "음... 너한테 연락 자주\r\n해달라는 뜻으로 준 건가.\r\n아무튼 고마워ㅎㅎ";

            else if (index == 26)
                text = "어딘가 나랑 닮은 것 같은\r\n이모티콘이야ㅇ_ㅇ!\r\n고마워. 잘 쓸게:)";

            else if (index == 27)
                text = "엇 이게뭐냐ㅋㅋ 고맙다?";

            else if (index == 28)
                text = "깡, 지금 나한테 이걸 사준 거야?\r\n" +
                       "이거 고백하는 거지? 맞지?\r\n" +
                       "기분 조따 조아ㅠㅠㅠㅠㅠㅠ\r\n" +
                       "ㅠㅠㅠㅠㅠㅠㅠㅠㅠㅠㅠㅠㅠ";

            else if (index == 29)
                text = "키패드에서 단축번호를 입력해주세요!\r\n" +
                "\r\n" +
                "※그와의 스페셜 전화는 \r\n" +
                "배터리 차감 없이 들을 수 있습니다.";

            else if (index == 30)
                text = "그와의 통화를 종료하시겠습니까?\n" +
                       "\n" +
                       "※해당 통화는 [통화기록]을 통해\n" +
                       "다시 들을 수 있습니다.";

            else if (index == 31)
                text = "추후[설정]앱을 통해 분기를 변경할 수 있습니다.\r\n" +
                       "(단,일정량의 골드가 소모됩니다.)";

            else if (index == 32)
                text = "단, 새로운 루트를 선택할 경우 [f37eb8]이전[-]에 진행하던\r\n" +
                   " [f37eb8]분기 스토리는 모두 초기화[-]됩니다.";


            ////////////////////////전화알림 팝업창 텍스트////////////////////////
            else if (index == 33)
                text = "[353535]전화를 걸 때는 [f37eb8]배터리[-]가 소모됩니다.[-]\r\n" +
                        "[353535]배터리는 [f37eb8]15분에 10%씩[-] 자동 충전됩니다.\r\n" +
                        "전화통화 시, 상황에 따라 추가 호감도를 얻을 수도 있습니다.[-]";
            else if (index == 34)
                text = "[지훈, 해승 분기 완료 시 오픈되는 엔딩입니다.]";
            else if (index == 35)
                text = "[태인, 하얀 분기 완료 시 오픈되는 엔딩입니다.]";
            else if (index == 996)
                text = "보이스카웃룩 획득! \r\n여름 수학여행 스토리 OPEN!";
            else if (index == 995)
                text = "걸스카웃룩 획득! \r\n여름 수학여행 스토리 OPEN!";
            else if (index == 998)
                text = "보고싶다는 말을 달고 사진 4년 째,\r\n우리는 지금 '짝'사랑 중이다.";
            else if (index == 997)
                text = "\r\n#기억조작톡 #Day7\r\nAndroid▶https://app.example/android\r\niOS▶https://app.example/ios";

            ///////////////////////////  button  ///////////////////////////
            else if (index == 999)
            {
                // Indices 999 to 1010 are short button captions; 1004 and 1010 contain a \n, so
                // those labels wrap onto two lines.
                text = "스토리";
            }
            else if (index == 1000)
            {
                text = "이동";
            }
            else if (index == 1001)
            {
                text = "바로가기";
            }
            else if (index == 1002)
            {
                text = "구매";
            }
            else if (index == 1003)
            {
                text = "종료";
            }
            else if (index == 1004)
            {
                text = "구매\n완료";
            }
            else if (index == 1005)
            {
                text = "지급완료";
            }
            else if (index == 1006)
            {
                text = "보상받기";
            }
            else if (index == 1007)
            {
                text = "구매완료";
            }
            else if (index == 1008)
            {
                text = "확인";
            }
            else if (index == 1009)
            {
                text = "참여";
            }
            else if (index == 1010)
            {
                text = "참여\n완료";
            }

            return text;
        }

        /// <summary>
        /// Fills src into the {0} slot of the template chosen by index. Valid indices are 101, 102
        /// and 107 to 123, and all others give an empty string. A null src is allowed, since
        /// string.Format renders a null argument as empty.
        /// </summary>
        public static string GetText(int index, string src)
        {
            string text = string.Empty;
            // These are separate if statements rather than an else-if chain, so every test runs.
            // Each compares against a distinct number, so at most one assignment happens.
            if (index == 101)
                text = string.Format("[353535][6581ff]{0}[-]\n\n해당 아이템을 구매하시겠습니까?[-]", src);
                
            if (index == 102)
                text = string.Format("[353535][6581ff]{0}[-]\n\n새로운 기록이 업로드 되었습니다.[-]", src);
            // Some templates, like this one, nest color sections: an outer tag wraps the whole
            // message and inner tags highlight parts of it. Each such string holds one [-] for
            // every tag it opens.
            if (index == 107)
                text = string.Format("[353535][6581ff]{0}(와)과의 특별한 통화내용[-]을\n들을 수 있는[f37eb8ff][스페셜 단축번호][-]를\n획득하였습니다.[-]", src);

            if (index == 108)
                text = string.Format("[353535]축하합니다!\n{0}(을)를 받았습니다.[-]", src);

            if (index == 109)
                text = string.Format("{0}을\n구매하시겠습니까?", src);

            if (index == 110)
                text = string.Format("배터리 {0}를\n구매하시겠습니까?", src);

            if (index == 111)
                text = string.Format("[353535][f37eb8ff]{0}[-]\n\n해당 대화를 오픈 하시겠습니까?[-]", src);

            if (index == 112)
                text = string.Format("[353535][f37eb8ff]{0}[-]\n\n커플룩 착용 후에\n진행되는 이야기입니다.\n\n커플룩으로 갈아입습니다.[-]", src);

            if (index == 113)
                text = string.Format("{0}에게 톡을\n 보내시겠습니까?", src);

            if (index == 114)
                text = string.Format("[b]{0}[/b]을 \n구매하시겠습니까?", src);

            if (index == 115)
                text = string.Format("영상 시청 후\n1회 엿보기({0})", src);

            if (index == 116)
                text = string.Format("{0}% 할인", src);

            //캐릭별 커플룩 이모팁
            if (index == 117)
                text = string.Format("님께서 {0}님께\n이모티콘을 선물하셨습니다", src);

            if (index == 118)
                text = string.Format("{0} 이모티콘", src);

            if (index == 119)
                text = string.Format("{0} 획득!", src);

            if (index == 120)
                text = string.Format("매력도+{0} UP♥", src);

            if (index == 121)
                text = string.Format("{0}의 ", src);

            if (index == 122)
                text = string.Format("{0}과의 커플룩♥ ", src);

            if (index == 123)
                text = string.Format("[353535]단축 가능 시간: {0}분[-]", src);

            return text;
        }

        /// <summary>
        /// Reports whether scr contains the closing tag [-], which is how markup is recognized. An
        /// opening tag without a closer is not detected, and a null scr throws because Contains is
        /// called on it.
        /// </summary>
        public static bool isColorText(string scr)
        {
            if (scr.Contains("[-]"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps src in one color section; for example SetTextColor("Hi", "353535") returns
        /// "[353535]Hi[-]". color is inserted as given, without brackets, and is not checked.
        /// </summary>
        public static string SetTextColor(string src, string color)
        {
            return string.Format("[{0}]{1}[-]", color, src);
        }

        /// <summary>
        /// Colors every word that starts with # or @, up to the next space, \n or \r. It works in
        /// two passes: first an opening tag is inserted in front of each # and @, then a scan
        /// inserts [-] where each marked word ends.
        /// </summary>
        public static string FindTagText(string src, string color)
        {
            string tagText = src.Replace("#", string.Format("[{0}]#", color));
            tagText = tagText.Replace("@", string.Format("[{0}]@", color));

            bool isFind = false;
            // Trace with color c: "hi #tag x" becomes "hi [c]#tag x" after the replacements. The
            // scan sets isFind on '#', and at the space after "tag" it inserts [-], giving "hi
            // [c]#tag[-] x". Insert pushes the space right, so the loop then walks over the
            // inserted characters, none of which is a marker or separator.
            for (int i = 0; i < tagText.Length; i++)
            {
                if (isFind)
                {
                    // Only space, \n and \r end a tag, so punctuation such as a comma stays inside
                    // the colored word.
                    if (tagText[i] == ' ' || tagText[i] == '\n' || tagText[i] == '\r')
                    {
                        tagText = tagText.Insert(i, "[-]");
                        isFind = false;
                    }
                }
                // isFind is set on the marker itself, so the search for the closing separator
                // starts at the next character.
                if (tagText[i] == '#' || tagText[i] == '@')
                {
                    if (!isFind)
                    {
                        isFind = true;
                    }
                }
            }
            // A tag that ends the text is closed at its end.
            if (isFind)
                tagText += "[-]";
            return tagText;
        }
    }



}
