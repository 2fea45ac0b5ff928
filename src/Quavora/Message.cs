/*
 * Keeps the last twelve chat lines and draws them into a fixed set of slot objects, with the
 * newest in slot 0. A line typed in the input field goes through the network command in
 * multiplayer, or straight to ReceiveNewMsg offline. System messages always go straight to
 * ReceiveNewMsg, which trims the list and redraws it. Opening the field shows every used slot
 * fully, and closing it restarts each slot's timer so SingleMessage can fade and hide it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using Keplerth;

namespace Quavora 
{
    /// <summary>
    /// One stored chat line; MessageTime is the world tick that feeds the slot fade timer.
    /// </summary>
    [System.Serializable]
    public struct OneMessage
    {
        public string CharName;
        public string Message;
        public long MessageTime;
        public int MsgType; //0.普通玩家消息 1.系统消息 2.警告消息
    }

    public class Message : MonoBehaviour 
    {
        /// <summary>
        /// Upper bound on stored lines. SingleMessageList needs at least this many slots, because
        /// RefreshMsgUI fills one slot per line.
        /// </summary>
        int MaxMsgCount = 12;
        public GameObject MessageContent;
        public GameObject InputFieldObj;
        public GameObject[] SingleMessageList;
        public List<OneMessage> MessageList = new List<OneMessage>();
        /// <summary>
        /// Set in Start, so it stays null until this component has run its first frame.
        /// </summary>
        public static Message MessageScript;

        /// <summary>
        /// Set when the chat key is released while the field is open and cleared by EndEdit, so
        /// Enter only sends after that release.
        /// </summary>
        private bool canSend;

        void Start()
        {
            MessageScript = this;
            InputFieldObj.GetComponent<InputField>().text = "";
            InputFieldObj.SetActive(false);
            RefreshMsgUI();
        }

        void Update()
        {
            if (InputFieldObj.activeSelf)
            {
                if (KeyBindings.GetKeyUp(KeyBindingType.Chat))
                {
                    canSend = true;
                    return;
                }

                if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
                {
                    if(canSend)EndEditAndSend();
                }
            }
        }

        public void SendMessage(string charName, string msg, int messageType)
        {
            if (KNetworkManager.IsMultiple())
            {
                //调用Networbehaviour脚本执行自定义方法
                Config.Messages.CmdSendChatMsg(charName, msg, messageType);
            }
            else
            {
                // Offline, the line is stamped with the current world tick and shown only locally.
                ReceiveNewMsg(charName, msg, Config.WorldTicks, messageType);
            }
        }

        public void ReceiveNewMsg(string charName, string msg, long msgReceiveTime, int messageType)
        {
            // When 12 lines are stored, the oldest is dropped before the new one is added, so the
            // count never exceeds MaxMsgCount.
            if (MessageList.Count >= MaxMsgCount)
            {
                MessageList.RemoveAt(0);
            }

            OneMessage newMessage = new OneMessage();
            newMessage.CharName = charName;
            newMessage.Message = msg;
            newMessage.MessageTime = msgReceiveTime;
            newMessage.MsgType = messageType;
            MessageList.Add(newMessage);
            RefreshMsgUI();
        }

        public void RefreshMsgUI()
        {
            int currentMsgCount = MessageList.Count;
            foreach (GameObject one in SingleMessageList)
            {
                // A null slot ends the refresh at once: later slots are neither hidden nor filled.
                if (one == null) return;
                one.SetActive(false);
            }

            if (currentMsgCount > 0)
            {
                // Line i goes to slot count-1-i. With three lines, the oldest fills slot 2 and the
                // newest fills slot 0.
                int j = MessageList.Count - 1;
                for (int i = 0; i < MessageList.Count; i++)
                {
                    SingleMessageList[j].SetActive(true);
                    SingleMessageList[j].GetComponent<SingleMessage>().CharName.text = MessageList[i].CharName;
                    SingleMessageList[j].GetComponent<SingleMessage>().MessageText.text = MessageList[i].Message;
                    
                    //消息样式
                    int messageType = MessageList[i].MsgType;
 
                    switch (messageType)
                    {
                        //普通玩家消息   名字+ :
                        case 0:
                            SingleMessageList[j].GetComponent<SingleMessage>().MessageText.color = Color.white;
                            SingleMessageList[j].GetComponent<SingleMessage>().Symbol.SetActive(true);
                            break;
                        //系统消息
                        case 1:
                            SingleMessageList[j].GetComponent<SingleMessage>().MessageText.color = Color.yellow;
                            SingleMessageList[j].GetComponent<SingleMessage>().Symbol.SetActive(false);
                            break;
                        //警告消息
                        case 2:
                            SingleMessageList[j].GetComponent<SingleMessage>().MessageText.color = Color.red;
                            SingleMessageList[j].GetComponent<SingleMessage>().Symbol.SetActive(false);
                            break;
                    }

                    // Slots are filled from the highest index down, so slot j-1 still holds its
                    // old timer here. Each timer moves up one slot with its line, and only slot 0
                    // takes the new line's time.
                    if(j > 0)
                    {
                        SingleMessageList[j].GetComponent<SingleMessage>().ReciveTime = SingleMessageList[j - 1].GetComponent<SingleMessage>().ReciveTime;
                    }
                    else
                    {
                        SingleMessageList[j].GetComponent<SingleMessage>().ReciveTime = MessageList[i].MessageTime;
                    }
                    SingleMessageList[j].GetComponent<SingleMessage>().JudgeNeedHide();
                    
                    j--;
                }
            }
        }

        public void OnEndEdit()
        {
            // Enter and Escape return early, so this handler does not close the field, and Enter
            // is left to the send path in Update. Any other end of editing closes the field
            // without sending.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }

            EndEdit();
        }

        public void ActiveInputField()
        {
            InputFieldObj.SetActive(true);

            InputFieldObj.GetComponent<InputField>().ActivateInputField();

            int currentMsgCount = MessageList.Count;
            if (currentMsgCount > 0)
            {
                for (int i = 0; i < currentMsgCount; i++)
                {
                    SingleMessageList[i].SetActive(true);
                    SingleMessageList[i].GetComponent<SingleMessage>().NeedHidden = false;
                }
            }
        }

        public void EndEditAndSend()
        {
            // An empty field sends nothing but still closes.
            if ( InputFieldObj.GetComponent<InputField>().text != "")
            {
                SendMessage(Config.PlayerCharacter.Name, InputFieldObj.GetComponent<InputField>().text, 0);
            }

            EndEdit();
        }

        public void EndEdit()
        {
            InputFieldObj.GetComponent<InputField>().text = "";
            InputFieldObj.SetActive(false);

            if (MessageList.Count > 0)
            {
                int j = 0;
                // Both indices cover slots 0 to count-1, so every used slot gets a fresh timer at
                // the current tick and is allowed to fade again.
                for (int i = MessageList.Count - 1; i >= 0; i--)
                {
                    SingleMessageList[j].GetComponent<SingleMessage>().ReciveTime = Config.WorldTicks;
                    SingleMessageList[i].GetComponent<SingleMessage>().NeedHidden = true;
                    j++;
                }
            }

            canSend = false;
        }

        //发送系统消息
        public void ShowSystemMessage(string message, MessageType messageType)
        {
            // System lines skip the network and appear locally with an empty name. The enum's
            // integer value becomes the style code in RefreshMsgUI's switch, and a value outside 0
            // to 2 keeps the slot's previous color.
            string charName = "";
            long currentTime = Config.WorldTicks;
            ReceiveNewMsg(charName, message, currentTime, (int)messageType);
        }
    }
}
