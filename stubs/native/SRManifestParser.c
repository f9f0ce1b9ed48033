/*
 * Stand-in for SRManifestParser.dll, the outside XML manifest library: one document and one
 * cursor per process, as xmlParser declares them. Parsing, editing and saving are handed to
 * libxml2. The cursor is a parent node and a current element (a child of parent, or none);
 * anything missing answers "Not found". Removed elements are kept until UnloadManifest, so a
 * saved position never points at freed memory. Strings are returned malloc'd.
 */
#include <libxml/parser.h>
#include <libxml/tree.h>
#include "hostpath.h"

#define NOT_FOUND "Not found"
#define MAX_SAVED 4096

static xmlDocPtr doc;
static xmlNodePtr parent, current, removed;
static xmlNodePtr savedParent[MAX_SAVED], savedCurrent[MAX_SAVED];
static int savedCount;

static char *answer(const xmlChar *value)
{
	return strdup(value ? (const char *)value : NOT_FOUND);
}

static xmlNodePtr nextElement(xmlNodePtr node)
{
	while (node != NULL && node->type != XML_ELEMENT_NODE)
		node = node->next;
	return node;
}

void UnloadManifest(void)
{
	xmlNodePtr next;
	for (; removed != NULL; removed = next)
	{
		next = removed->next;
		xmlFreeNode(removed);
	}
	if (doc != NULL)
		xmlFreeDoc(doc);
	doc = NULL;
	parent = current = NULL;
	savedCount = 0;
}

int ResetPos(void)
{
	if (doc == NULL)
		return 0;
	parent = (xmlNodePtr)doc;
	current = xmlDocGetRootElement(doc);
	return 1;
}

int LoadManifest(const char *strManifest)
{
	char *path;
	UnloadManifest();
	if (strManifest == NULL)
		return 0;
	path = mapPath(strManifest);
	doc = xmlReadFile(path, NULL, XML_PARSE_NOBLANKS | XML_PARSE_NONET | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
	free(path);
	return ResetPos();
}

int SaveManifest(const char *fileName)
{
	char *path;
	int written;
	if (doc == NULL || fileName == NULL)
		return 0;
	path = mapPath(fileName);
	written = xmlSaveFormatFileEnc(path, doc, "utf-8", 1);
	free(path);
	return written > 0;
}

void GetIntoTag(void)
{
	if (current == NULL)
		return;
	parent = current;
	current = nextElement(current->children);
}

void GetOutOfTag(void)
{
	if (parent == NULL || parent->type != XML_ELEMENT_NODE)
		return;
	current = parent;
	parent = parent->parent;
}

char *MoveToNextTag(void)
{
	xmlNodePtr next = current ? nextElement(current->next) : NULL;
	if (next == NULL)
		return answer(NULL);
	current = next;
	return answer(current->name);
}

char *FindTag(const char *tagname)
{
	xmlNodePtr node;
	if (parent == NULL || tagname == NULL)
		return answer(NULL);
	for (node = nextElement(parent->children); node != NULL; node = nextElement(node->next))
		if (xmlStrcmp(node->name, (const xmlChar *)tagname) == 0)
		{
			current = node;
			return answer(current->name);
		}
	return answer(NULL);
}

char *GetTagName(void)
{
	return answer(current ? current->name : NULL);
}

char *GetTagData(void)
{
	xmlChar *content;
	char *result;
	if (current == NULL)
		return answer(NULL);
	content = xmlNodeGetContent(current);
	result = strdup(content ? (const char *)content : "");
	xmlFree(content);
	return result;
}

int SetTagData(const char *tagvalue)
{
	xmlNodePtr child, next;
	if (current == NULL)
		return 0;
	for (child = current->children; child != NULL; child = next)
	{
		next = child->next;
		xmlUnlinkNode(child);
		xmlFreeNode(child);
	}
	xmlAddChild(current, xmlNewText((const xmlChar *)(tagvalue ? tagvalue : "")));
	return 1;
}

char *GetAttribValue(const char *attr)
{
	xmlChar *value;
	char *result;
	if (current == NULL || attr == NULL)
		return answer(NULL);
	value = xmlGetProp(current, (const xmlChar *)attr);
	result = answer(value);
	xmlFree(value);
	return result;
}

int GetChildCount(void)
{
	return current ? (int)xmlChildElementCount(current) : 0;
}

int HasChilds(void)
{
	return GetChildCount() != 0;
}

int SaveCurrentPos(void)
{
	if (savedCount == MAX_SAVED)
		return -1;
	savedParent[savedCount] = parent;
	savedCurrent[savedCount] = current;
	return savedCount++;
}

int RestoreSavedPos(int k)
{
	if (k < 0 || k >= savedCount)
		return 0;
	parent = savedParent[k];
	current = savedCurrent[k];
	return 1;
}

int AddTag(const char *tagname, const char *tagvalue)
{
	xmlNodePtr node;
	if (parent == NULL || tagname == NULL)
		return 0;
	node = xmlNewNode(NULL, (const xmlChar *)tagname);
	if (tagvalue != NULL)
		xmlAddChild(node, xmlNewText((const xmlChar *)tagvalue));
	current = current ? xmlAddNextSibling(current, node) : xmlAddChild(parent, node);
	return 1;
}

int RemoveTag(void)
{
	xmlNodePtr gone = current;
	if (gone == NULL)
		return 0;
	current = nextElement(gone->next);
	xmlUnlinkNode(gone);
	gone->next = removed;
	removed = gone;
	return 1;
}
